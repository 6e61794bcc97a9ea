/*
 * Maps integer cookies to per-operation context objects, with reference-counted handles deciding
 * when a context is disposed and its cookie dropped. Register reserves a fresh cookie and installs
 * a ContextHandle holding one reference. Lookups go through the typed TryGet extensions. When the
 * last reference is released, the handle removes its cookie and disposes the context if it is
 * disposable.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using Microsoft.Win32.SafeHandles;
using System.Buffers;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using static Ch.Renrinix.Mountainduck.Fs.Cbfs.ContextRegistry;

namespace Ch.Renrinix.Mountainduck.Fs.Cbfs;

internal sealed class ContextRegistry : IDisposable
{
    private static readonly org.apache.logging.log4j.Logger logger = org.apache.logging.log4j.LogManager.getLogger(typeof(ContextRegistry));
    /// <summary>
    /// A value is null while a cookie is reserved but its handle is not yet installed.
    /// </summary>
    private readonly ConcurrentDictionary<int, ContextHandle?> registry = new();
    /// <summary>
    /// Static, so one counter feeds all registries; uniqueness within a registry is still checked
    /// by TryAdd.
    /// </summary>
    private static int contextId = 0;
    private readonly string registryId;
    private bool disposedValue;

    public ContextRegistry(string registryId)
    {
        this.registryId = registryId;
    }

    ~ContextRegistry()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public bool Get(int cookie, out ContextHandle? item)
    {
        return registry.TryGetValue(cookie, out item);
    }

    public int Register(ContextBase context, out ContextHandle handle)
    {
        int id;
        int iterations = 0;
        int original;

        do
        {
            if (++iterations == int.MaxValue)
            {
                throw new OverflowException();
            }

            // Example: with the counter at 41 the proposal is 42, kept only if the counter still
            // holds 41 and 42 is not already in the map; otherwise the loop tries again.
            id = (original = contextId) + 1;

            // check for overflow
            if (id < 0)
            {
                // Wrapping skips 0 and negatives: after int.MaxValue the next id is 1, so cookies
                // stay positive.
                id = 1;
            }
        } while (Interlocked.CompareExchange(ref contextId, id, original) != original || !registry.TryAdd(id, null));

        // Create a new handle. It holds a strong refence on the context.
        handle = new ContextHandle(id, context, this);

        // Now the handle is safely disposable, install it.
        registry.AddOrUpdate(id, new Func<int, ContextHandle?, ContextHandle?>((key, state) => state), new Func<int, ContextHandle?, ContextHandle?, ContextHandle?>((key, value, state) =>
        {
            // A value already stored under the id is released before the new handle replaces it;
            // if the id was removed meanwhile, the add branch installs the handle.
            value?.DangerousRelease();
            return state;
        }), handle);

        return id;
    }

    public void Remove(int id)
    {
        // Called by a handle when its last reference goes; an id that is already absent is
        // ignored.
        registry.TryRemove(id, out _);
    }

    private void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            disposedValue = true;
            // Only an explicit Dispose logs leaked handles; the finalizer path clears silently.
            // Clearing drops the entries without releasing their contexts.
            if (disposing && registry.Count > 0)
            {
                logger.warn($"{registryId} - Leaked {registry.Count} context handles");
            }
            registry.Clear();
        }
    }
}

/// <summary>
/// Reference count for one registered context: starts at 1 and, once it reaches 0, stays 0, so a
/// released handle cannot be revived.
/// </summary>
internal class ContextHandle : IDisposable
{
    private readonly object sync = new();
    private readonly ContextBase context;
    private readonly int cookie;
    private readonly ContextRegistry registry;
    private int refCount = 1;

    public ContextBase? Value { get => context; }

    public ContextHandle(int cookie, ContextBase context, ContextRegistry registry)
    {
        this.cookie = cookie;
        this.context = context;
        this.registry = registry;
    }

    public int AddRef()
    {
        int result;

        lock (sync)
        {
            var count = refCount;
            // Example: a count of 2 becomes 3; a count of 0 stays 0, and that 0 tells the caller
            // the context is gone.
            refCount = result = count == 0 ? 0 : count + 1;
        }

        return result;
    }

    public IDisposable AddRef(out ContextBase context)
    {
        // On a released handle both the return value and the out context are null; disposing a
        // non-null return undoes this AddRef.
        var result = AddRef() == 0 ? (null, null) : (handle: this, context: this.context);
        var handle = result.handle;
        context = result.context;

        return handle;
    }

    /// <summary>
    /// Drops all references at once and disposes the context, but leaves the cookie in the
    /// registry; Register uses this on a value it replaces.
    /// </summary>
    public void DangerousRelease()
    {
        int count;

        lock (sync)
        {
            count = refCount;
            refCount = 0;
        }

        if (count == 0)
        {
            return;
        }

        ReleaseContext();
    }

    /// <summary>
    /// Forces the count to 0 and, unless it was already 0, removes the cookie and disposes the
    /// context.
    /// </summary>
    public void DangerousDispose()
    {
        if (!ReleaseOne(true))
        {
            return;
        }

        ReleaseCore();
    }

    public void Dispose()
    {
        Release();
    }

    /// <summary>
    /// Returns true only for the call that brought the count to 0 and so removed and disposed the
    /// context.
    /// </summary>
    public bool Release()
    {
        if (!ReleaseOne(false))
        {
            return false;
        }

        ReleaseCore();
        return true;
    }

    private void ReleaseContext()
    {
        if (context is IDisposable disposable)
        {
            disposable.Dispose();
        }
    }

    private void ReleaseCore()
    {
        RemoveFromRegistry();
        ReleaseContext();
    }

    private bool ReleaseOne(bool force)
    {
        int count;
        lock (sync)
        {
            count = refCount;
            if (count == 0)
            {
                return false;
            }
            --count;
            if (force)
            {
                count = 0;
            }
            refCount = count;
        }

        // Example: count 1 without force becomes 0 and returns true; count 3 with force becomes 0
        // and returns true; count 3 without force becomes 2 and returns false.
        return count == 0;
    }

    private void RemoveFromRegistry()
    {
        registry.Remove(cookie);
    }
}

/// <summary>
/// Typed view over a ContextHandle; every reference operation goes to that handle, so wrappers for
/// one cookie share one count.
/// </summary>
internal class EnumerationContextHandle : IDisposable
{
    private readonly EnumerationContext context;
    private readonly ContextHandle handle;

    public EnumerationContext? Value { get => context; }

    public EnumerationContextHandle(EnumerationContext context, ContextHandle handle)
    {
        this.context = context;
        this.handle = handle;
    }

    public int AddRef() => handle.AddRef();

    /// <summary>
    /// The context is set even on a released handle; only a non-null return means a reference was
    /// taken.
    /// </summary>
    public IDisposable? AddRef(out EnumerationContext context)
    {
        context = this.context;
        return handle.AddRef(out _);
    }

    public void DangerousDispose()
    {
        handle.DangerousDispose();
    }

    public void Dispose()
    {
        handle.Dispose();
    }

    public bool Release() => handle.Release();
}

internal class FileContextHandle : IDisposable
{
    private readonly FileContext context;
    private readonly ContextHandle handle;

    public FileContext? Value { get => context; }

    public FileContextHandle(FileContext context, ContextHandle handle)
    {
        this.context = context;
        this.handle = handle;
    }

    public int AddRef() => handle.AddRef();

    public IDisposable? AddRef(out FileContext context)
    {
        context = this.context;
        return handle.AddRef(out _);
    }

    public void DangerousDispose()
    {
        handle.DangerousDispose();
    }

    public void Dispose()
    {
        handle.Dispose();
    }

    public bool Release() => handle.Release();
}

/// <summary>
/// Extensions that register an EnumerationContext and look one up by cookie, checking the stored
/// context's type.
/// </summary>
internal static class EnumerationContextRegistry
{
    private static readonly org.apache.logging.log4j.Logger logger = org.apache.logging.log4j.LogManager.getLogger(typeof(EnumerationContextRegistry));

    internal static int Register(this ContextRegistry @this, EnumerationContext context, out EnumerationContextHandle handle, [CallerMemberName] string? caller = null)
    {
        var cookie = @this.Register(context, out var contextHandle);

        handle = new EnumerationContextHandle(context, contextHandle);

        return cookie;
    }

    internal static bool TryGetEnumerationContext(this ContextRegistry @this, int cookie, out EnumerationContextHandle? handle, [CallerMemberName] string? caller = null)
    {
        var contains = @this.Get(cookie, out var contextHandle);
        // The handle stays null for a missing cookie, a placeholder or another context type; only
        // the last two cases are logged.
        if ((handle = Map(contextHandle)) is null && contains)
        {
            logger.debug($"{caller}: Tried retrieving {cookie:X}, got \"{contextHandle?.Value?.GetType().Name ?? "null"}\" instead of EnumerationContext");
        }

        return contains;
    }

    /// <summary>
    /// Wraps the stored handle without taking a reference, so the new wrapper shares the original
    /// count.
    /// </summary>
    private static EnumerationContextHandle? Map(ContextHandle? handle)
    {
        if (handle?.Value is not EnumerationContext context)
        {
            return null;
        }

        return new EnumerationContextHandle(context, handle);
    }
}

internal static class FileContextRegistry
{
    private static readonly org.apache.logging.log4j.Logger logger = org.apache.logging.log4j.LogManager.getLogger(typeof(FileContextRegistry));

    internal static int Register(this ContextRegistry @this, FileContext context, out FileContextHandle handle, [CallerMemberName] string? caller = null)
    {
        var cookie = @this.Register(context, out var contextHandle);

        handle = new FileContextHandle(context, contextHandle);

        return cookie;
    }

    internal static bool TryGetFileContext(this ContextRegistry @this, int cookie, out FileContextHandle? handle, [CallerMemberName] string? caller = null)
    {
        var contains = @this.Get(cookie, out var contextHandle);
        if ((handle = Map(contextHandle)) is null && contains)
        {
            logger.debug($"{caller}: Tried retrieving {cookie:X}, got \"{contextHandle?.Value?.GetType().Name ?? "null"}\" instead of FileContext");
        }

        return contains;
    }

    private static FileContextHandle? Map(ContextHandle? handle)
    {
        if (handle?.Value is not FileContext context)
        {
            return null;
        }

        return new FileContextHandle(context, handle);
    }
}

#pragma warning disable CA1416

internal abstract class ContextBase
{
}

internal class EnumerationContext : ContextBase
{
    /// <summary>
    /// Directory object for an open enumeration request, if any.
    /// </summary>
    public ch.cyberduck.core.Path? Directory { get; set; }

    /// <summary>
    /// Progress listener to end the directory listing.
    /// </summary>
    public FilesystemListProgressListener? Listener { get; set; }

    private readonly List<string> _masks = [];

    public void AddMask(string mask)
    {
        _masks.Add(mask);
    }

    /// <summary>
    /// Exact, case-sensitive search of a list, so its cost grows with the number of masks added.
    /// </summary>
    public bool MaskReturned(string mask)
    {
        return _masks.Contains(mask);
    }
}

internal class FileContext : ContextBase, IDisposable
{
    /// <summary>
    /// Pooled buffer owned by this context; Exchange swaps it and disposes the previous owner.
    /// </summary>
    private IMemoryOwner<byte>? memory;

    ~FileContext()
    {
        Exchange(null);
    }

    public java.util.EnumSet? AccessMode { get; set; }

    /// <summary>
    /// Identification of the opening application.
    /// </summary>
    public ch.cyberduck.core.local.Application? Application { get; set; }

    public Exception? exception { get; set; }

    public java.lang.Long? FileId { get; set; }

    public Memory<byte> Security { get; private set; }

    public void Dispose()
    {
        Exchange(null);
        GC.SuppressFinalize(this);
    }

    private void Exchange(IMemoryOwner<byte>? memory)
    {
        // Interlocked.Exchange makes sure that Dispose and the finalizer dispose the old owner
        // only once.
        Interlocked.Exchange(ref this.memory, memory)?.Dispose();
        Security = null;
    }
}
