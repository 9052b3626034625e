// SKELETON: to be written for real by the GUI owner.
public class FontPack
{
}

public class GUIFont
{
	public static void StaticInitialise(int unknown, FontPack[] fonts) { }
}
