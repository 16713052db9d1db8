// Stand-in for the Facebook SDK's delegates and enums (no Facebook on this machine).
namespace Facebook
{
	public delegate void InitDelegate ();

	public delegate void HideUnityDelegate (bool isUnityShown);

	public delegate void FacebookDelegate (FBResult result);

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}
}
