/*
 * Holds three integer mode codes, ADD, MERGE and NO_ADD, as mutable static fields.
 */
namespace DeepThought {
	public class CreationMode {
		public static int ADD = 0;
		public static int MERGE = 1;
		public static int NO_ADD = 2;
	}
}
