/*
 * The fonts the GUI texts are drawn with: the font packs set on the application binder,
 * handed over once at start.
 */
[System.Serializable]
public class FontPack
{
}

public class GUIFont
{
	private static FontPack[] s_fonts = new FontPack[0];

	/// <summary>
	/// Takes the binder's font packs; the first argument is -1 from the binder.
	/// </summary>
	public static void StaticInitialise(int unknown, FontPack[] fonts)
	{
		s_fonts = fonts ?? new FontPack[0];
	}
}
