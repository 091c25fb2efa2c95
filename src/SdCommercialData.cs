/*
 * Holds one label id and its list of message strings, exposed through read-only aliases.
 */
using System.Collections.Generic;

// SDコメント日替わりデータ
public class SdCommercialData {

	public long master_id; // ラベルID
	private List<string> textList { get { return script_list; } } // メッセージリスト
	public List<string> script_list = new List<string>();

	public long masterId { get { return master_id; } }
}
