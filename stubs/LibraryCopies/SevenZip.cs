// Stand-in for what the partial copy of the 7-Zip SDK in src/SevenZip lacks: the coder property ids
// its interfaces name. No script names one of its values.
namespace SevenZip
{
    public enum CoderPropID
    {
    }
}
