/*
 * Holds two integer mode codes, CHANGE and NO_CHANGE, as mutable static fields.
 */
namespace DeepThought
{
	public class ChangeMode
	{
		public static int CHANGE = 0;
		public static int NO_CHANGE = 1;
	}
}
