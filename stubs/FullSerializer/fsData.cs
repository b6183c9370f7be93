// Stand-in for the FullSerializer library's fsData: only named by src's fsISerializationCallbacks.
namespace FullSerializer
{
    public sealed class fsData
    {
    }
}
