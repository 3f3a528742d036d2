// Stand-in for the game's server: the player accounts.
using System.Collections.Generic;
using System.Globalization;
using GServer;

namespace GameServerStub
{
	/// <summary>
	/// One row of accounts.csv: Login, Password, AccID (16 hex digits), then the money arg, tau, ant.
	/// </summary>
	public class Account
	{
		public string Login;
		public string Password;
		public UIN AccID;
		public Dictionary<TypeMoney, int> Money = new Dictionary<TypeMoney, int>();

		/// <summary>
		/// Rows after the header, keyed by login.
		/// </summary>
		public static Dictionary<string, Account> Load(string path)
		{
			var accounts = new Dictionary<string, Account>();
			List<List<string>> rows = Csv.Read(path);
			for (int i = 1; i < rows.Count; i++)
			{
				List<string> r = rows[i];
				var a = new Account { Login = r[0], Password = r[1], AccID = UIN.LoadFromString(r[2]) };
				a.Money[TypeMoney.arg] = int.Parse(r[3], CultureInfo.InvariantCulture);
				a.Money[TypeMoney.tau] = int.Parse(r[4], CultureInfo.InvariantCulture);
				a.Money[TypeMoney.ant] = int.Parse(r[5], CultureInfo.InvariantCulture);
				accounts[a.Login] = a;
			}
			return accounts;
		}

		public MoneyList MoneyList()
		{
			var list = new MoneyList();
			foreach (KeyValuePair<TypeMoney, int> m in Money)
				list.data.Add(new MoneyElem { typeMoney = m.Key, value = m.Value });
			return list;
		}
	}
}
