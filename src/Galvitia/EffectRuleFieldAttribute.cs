namespace Galvitia
{
	/// <summary>
	/// Names an effect rule parameter: its display path (slashes group it) and the field it binds.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class EffectRuleFieldAttribute : System.Attribute
	{
		public string m_Path;
		public string m_FieldName;

		public EffectRuleFieldAttribute(string path, string fieldName)
		{
			m_Path = path;
			m_FieldName = fieldName;
		}
	}
}
