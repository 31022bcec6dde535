/*
 * Supplies fixed XSL text: a loop over log entries with an MT attribute, and the closing for-each
 * tag.
 */
namespace Publish.Xsl
{   
	internal static class ForEach
	{

		internal static string EndForEach
		{
			get
			{
				return "</xsl:for-each>";
			}
		}

		internal static string MT
		{
			get
			{
				return "<xsl:for-each select=\"/cda:ClinicalDocument/mm:log/mm:logEntry[@MT]\">";
			}
		}
	}
}
