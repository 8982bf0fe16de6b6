// Stand-in for NGUI's widgets, written for these scripts (not NGUI's code): the fields they set, no drawing.
using UnityEngine;

public class UISprite : MonoBehaviour {
	public int height;
	public Color color;
	public float fillAmount = 1;
	public string spriteName;
}

public class UILabel : MonoBehaviour {
	public string text;
}

public class UITexture : MonoBehaviour {
}

/// <summary>
/// Enabling it starts the fade.
/// </summary>
public class TweenAlpha : MonoBehaviour {
}

public class UICenterOnChild : MonoBehaviour {
	public GameObject centeredObject;

	/// <summary>
	/// Where a drag of the scroll view ends.
	/// </summary>
	public void CenterOn(Transform target) { centeredObject = target.gameObject; }
}
