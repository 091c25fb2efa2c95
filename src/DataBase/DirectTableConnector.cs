/*
 * Requests one named table from a server endpoint by posting its name as the "tbl" field, and
 * returns the response as an ArrayList.
 */
using System.Collections;
using UnityEngine;
 
namespace DataBase {
	public class DirectTableConnector : Base
	{
		public	string name = string.Empty;
		
		public DirectTableConnector(string table) : base("GUI/rpc/DirectTable.jsp")
		{
			name = table;
			WWWForm form = new WWWForm();
			form.AddField("tbl", table);
			connect(form);
		}

		public ArrayList get()
		{
			return data() as ArrayList;
		}
	}
}
