/*
 * Builds a comma-separated list of "name":"value" pairs from the target's public fields via
 * reflection, without surrounding braces; null reference fields print as empty text.
 */
using System.Reflection;


public class NetComUtil{

	public static string ToString(object ptarget)
	{
		string result = string.Empty;
		System.Type t = ptarget.GetType();

		FieldInfo[] fi = t.GetFields();
		for (int i = 0; i < fi.Length; ++i) {
			if (i != 0)	result+=",";

			if( fi[i].FieldType.IsValueType )
				result += string.Format("\"{0}\":\"{1}\"",fi[i].Name,fi[i].GetValue(ptarget).ToString());
			else
				result += string.Format("\"{0}\":\"{1}\"",fi[i].Name,fi[i].GetValue(ptarget));
		}
		
		return result;
	}

}
