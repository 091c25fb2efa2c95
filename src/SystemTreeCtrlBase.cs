/*
 * Links GameObjects carrying this component into a tree. SettingTree walks the direct children,
 * registers each node under its object name in this node's table, sets itself as the node's parent
 * and recurses into it. Nodes are then activated or deactivated by child name, either from their
 * parent or, through OrderActiveNode, from a sibling.
 */
using UnityEngine;
using System.Collections;

public class SystemTreeCtrlBase : SystemCtrlBase
{
	
	// 親Node
	private SystemTreeCtrlBase	m_parent;
	/// <summary>
	/// Maps child name to node. Only SettingTree creates it, so ActiveNodeObject and ActiveNode
	/// need SettingTree to have run on this node first.
	/// </summary>
	private Hashtable			m_treeHash;


	public SystemTreeCtrlBase() {}

	// 親Node取得
	protected SystemTreeCtrlBase ParentNode { get { return m_parent; } }

	// 親Nodeを設定
	protected void SetParent(SystemTreeCtrlBase parent_)
	{
		m_parent = parent_;
	}

	// 親Nodeを単純に指定したコンポーネントが持つ型で取得
	protected T GetParentCtrl<T>() where T : MonoBehaviour
	{
		return m_parent.transform.GetSafeComponent<T>();
	} 



	// ツリーの初期設定
	protected void SettingTree()
	{
		m_treeHash = new Hashtable();

		foreach(Transform trans in transform) 
		{
			SystemTreeCtrlBase nodeCtrl = trans.GetComponent<SystemTreeCtrlBase>();
			if(nodeCtrl == null) { continue; }
			Debug.Log("add node = " + nodeCtrl.transform.name);
			// Keys are object names, so two children with the same name make Hashtable.Add throw.
			// Children without the component are skipped, and their own children are not searched.
			m_treeHash.Add(nodeCtrl.transform.name, nodeCtrl);						// ハッシュに登録
			nodeCtrl.SetParent(this);												// Nodeに自身の情報を渡す
			nodeCtrl.SettingTree();													// 子Node初期設定実行
		}
	}

	// ノード取得
	public SystemTreeCtrlBase AccessNode(string key_)
	{
		// System木ノードから取得
		if(m_treeHash != null && m_treeHash.ContainsKey(key_) == true) { return (SystemTreeCtrlBase) m_treeHash[key_]; }

		// Reached for an unknown key or a tree not yet set up; it logs an error and returns null.
		Debug.LogError("AccessTree : Undefined System Tree Node -> " + key_);

		return null;
	}


	// ノードオブジェクトアクティブ処理
	public virtual void ActiveNodeObject(string key_, bool isActive_ = true, System.Object value_ = null)
	{
		if(!m_treeHash.ContainsKey(key_)) { Debug.LogError("ActiveNodeObject : Unknown Node -> " + key_); return; }

		(m_treeHash[key_] as SystemTreeCtrlBase).transform.gameObject.SetActive(isActive_);
		(m_treeHash[key_] as SystemTreeCtrlBase).ActiveNodeSetting(isActive_, value_);
	}

	// ノードアクティブ時処理
	// ※引数でなにか求められたときや、切り替えの演出をしたいときなど、継承先で定義して処理書く
	public virtual void ActiveNodeSetting(bool isActive_, System.Object value_) { }

	// ノードをアクティブにしていく
	//  key_ : 対象ノードのキー
	//  isActive_ : アクティブ情報(デフォルトtrue)
	//  value_ : アクティブ時引数(デフォルトnull)
	public virtual SystemTreeCtrlBase ActiveNode(string key_, bool isActive_=true, System.Object value_ = null)
	{
		// Unlike ActiveNodeObject, an unknown key here returns null without logging.
		if(!m_treeHash.ContainsKey(key_)) { return null; }
		SystemTreeCtrlBase retNode = (SystemTreeCtrlBase)m_treeHash[key_];

		// Calls ActiveNodeObject on this node with the child's key, so the child is looked up
		// in this node's own table and activated.
		ActiveNodeObject(key_, isActive_, value_);

		return retNode;
	}

	// 注目ノードから、アクティブにしていく
	//  key_ : 対象ノードのキー
	//  isActive_ : アクティブ情報(デフォルトtrue)
	//  value_ : アクティブ時引数(デフォルトnull)
	public virtual SystemTreeCtrlBase OrderActiveNode(string key_, bool isActive_=true, System.Object value_ = null)
	{
		// The root has no parent and gets null. Otherwise the parent activates the node it holds
		// under this key, usually a sibling of this node.
		if(m_parent == null) { return null; }

		return m_parent.ActiveNode(key_, isActive_, value_);
	}


}
