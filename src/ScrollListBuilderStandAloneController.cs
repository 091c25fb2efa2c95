using UnityEngine;

/**
 * @class ScrollListBuilderStandAloneController
 * @brief サンプル用のコントローラなので参考までに見て欲しいです
 */
public class ScrollListBuilderStandAloneController : SceneCtrlBase
{
}
