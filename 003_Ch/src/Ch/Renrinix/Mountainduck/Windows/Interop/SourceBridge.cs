namespace ch.renrinix.mountainduck.windows.Interop;

/// <summary>
/// Base of the adapters over a core object; replacing the source tells the subclass.
/// </summary>
public abstract class SourceBridge<T>
{
    private T source;

    protected SourceBridge(T source)
    {
        this.source = source;
    }

    public T Source
    {
        get => source;
        set
        {
            source = value;
            OnSourceChanged(value);
        }
    }

    protected virtual void OnSourceChanged(T value)
    {
    }
}
