// Stand-in for the NGUI widgets that the scripts use: a sprite's colour and a label's text.
using UnityEngine;

public class UISprite : MonoBehaviour {
	public Color color;
}

public class UILabel : MonoBehaviour {
	public string text;
}

// Unity's UI namespace: the scripts only name it, so it holds no more than a type to exist.
namespace UnityEngine.UI {
	static class NamespaceHolder { }
}
