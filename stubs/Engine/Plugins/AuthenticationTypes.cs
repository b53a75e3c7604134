// Stand-in for BestHTTP's AuthenticationTypes (HTTP plug-in): the one value the scripts name.
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
    }
}
