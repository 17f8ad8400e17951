// Stand-in for the device's Instagram app (InstagramShare plugin): always installed; posts are recorded.
using System.Collections.Generic;

/// <summary>Posting to Instagram. Tests read Posts.</summary>
public static class InstagramShare
{
	/// <summary>One post.</summary>
	public record Post(string Caption, byte[] Image);

	public static List<Post> Posts { get; } = new();

	public static bool HasInstragram() => true;

	public static void PostToInstagram(string caption, byte[] image) => Posts.Add(new Post(caption, image));

	/// <summary>Test only: forgets the posts.</summary>
	public static void Reset() => Posts.Clear();
}
