// Stand-in for the Cloud Files API wrapper (the result of one created placeholder).
namespace CfWrapper
{
    public sealed class PlaceholderCreateResult
    {
        public bool Error => Result < 0;
        public int Result { get; internal set; }
    }
}
