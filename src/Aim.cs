/*
 * Each frame during play, casts a ray along the gun's forward axis against two layers, puts a
 * marker at the hit point or at the ray's far end, and moves a UI crosshair to the marker's screen
 * position. A cached flag means the crosshair color is written only when the hit layer changes it.
 */
using UnityEngine;

public class Aim : MonoBehaviour {
	public UISprite aim;
	
	public Camera cam;
	
	public Transform gun;
	
	public float relativSize;
	private float absoluteSize;
	
	private float halfScreenWidth;
	private float halfScreenHeight;
	
	private Vector3 aimPoint;
	
	public float raycastDistance;
	private int layers;
	
	public GameObject marker;
	
	public Color freeAimColor;
	public Color enemyAimColor;
	private bool isFreeColor;
	
	void Start () {
		
		// relativSize is a fraction of screen height; for example, 0.05 at 1080 pixels gives a
		// 54-pixel sprite.
		absoluteSize = Screen.height * relativSize;
		
		aim   = GameObject.FindGameObjectWithTag("Aim").GetComponent<UISprite>();
		
		aim.height = Mathf.RoundToInt(absoluteSize);
		
		halfScreenWidth  = Screen.width  * 0.5f;
		halfScreenHeight = Screen.height * 0.5f;
		
		layers = (1 << Game.Instance.enemyLayerNum) | (1 << Game.Instance.hitableLayerNum);
		
		aimPoint = Vector3.zero;
		
		isFreeColor = true;
		
		aim.color = freeAimColor;
	}
	

	void Update () {
		if (Game.Instance != null && Game.Instance.state == Game.GameState.Game) {
			Solve();
		}
	}
	
	private void Solve() {
		RaycastHit hit = new RaycastHit();
		
		if (Physics.Raycast(gun.position, gun.forward, out hit, raycastDistance, layers)) {
			marker.transform.position = hit.point;
			if (!marker.activeSelf) {
				marker.SetActive(true);
			}
			switch (hit.collider.gameObject.layer) {
			case 10:
				if (!isFreeColor) {
					isFreeColor = true;
					aim.color = freeAimColor;
				}
				break;
			case 11:
				if (isFreeColor) {
					isFreeColor = false;
					aim.color = enemyAimColor;
				}
				break;
			}
		} else {
			marker.transform.position = gun.TransformPoint(new Vector3(0, 0, raycastDistance));
			if (marker.activeSelf) {
				marker.SetActive(false);
			}
			if (!isFreeColor) {
				isFreeColor = true;
				aim.color = freeAimColor;
			}
		}
		
		
		aimPoint = cam.WorldToScreenPoint(marker.transform.position);
		// Screen coordinates start at the bottom-left corner, so subtracting half the screen size
		// gives an offset from the center; for example, point (960, 540) on a 1920x1080 screen
		// gives (0, 0).
		aim.transform.localPosition = new Vector3(aimPoint.x - halfScreenWidth, aimPoint.y - halfScreenHeight, 0);
	}
}
