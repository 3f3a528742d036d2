/*
 * Base for the typed tables. It is a List of GoogleDocsTableItem rows that derived classes fill in
 * their constructors. IsEmpty and IsNotEmpty read Count, and ToString prints one item per line
 * using each item's own ToString.
 */
using System.Collections.Generic;
using System.Text;

namespace Assets.Scripts.GoogleDrive
{
	public abstract class GoogleDocsTable<T> : List<T> where T : GoogleDocsTableItem
	{
		#region Properties

		public bool IsEmpty
		{
			get
			{
				return Count <= 0;
			}
		}

		public bool IsNotEmpty
		{
			get
			{
				return !IsEmpty;
			}
		}

		#endregion

		#region Constructors

		protected GoogleDocsTable()
		{
		}

		#endregion

		#region Methods

		public override string ToString()
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0, j = Count; i < j; i++)
			{
				result.AppendLine(this[i].ToString());
			}
			return result.ToString();
		}

		#endregion
		
	}
}
