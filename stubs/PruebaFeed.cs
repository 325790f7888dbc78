// Stands in for the social-network posting service: prints the post, sends nothing.
public class PruebaFeed
{
	public static PruebaFeed instance = new PruebaFeed();

	public void FacebookFeed(string name, string caption, string description, string picture)
	{
		UnityEngine.Debug.Log("feed: " + name + " | " + caption + " | " + description + " | " + picture);
	}
}
