/*
 * Tracks player bodies inside a capture trigger. While the base is not player-owned, it fills a
 * capture meter toward player ownership; the meter drains when players leave, and the attempt ends
 * at zero. Trigger callbacks add and remove colliders in a list, and whether that list is empty
 * drives the physics-step logic. SetColor repaints the meshes and the minimap marker from the
 * current owner.
 */
using UnityEngine;
using System.Collections.Generic;

public class Base : MonoBehaviour {
	
	public enum BaseCatcher {
		none,
		player,
		enemy,
		all
	}
	
	
	public BaseCatcher owner;
	private BaseCatcher catcher;
	
	public int playerLayer;
	public bool isPlayer;
	
	private float catchPoints;
	public float catchSpeed;
	
	private List<Collider> playerColliders;
	
	public GameObject catchProgressBar;
	public UISprite catchProgressBarSprite;
	
	public Renderer[] meshes;
	public int[] materials;
	
	public Color noneColor;
	public Color enemyColor;
	public Color playerColor;
	
	public Renderer minimapRenderer;
	
	public Color noneMMColor;
	public Color enemyMMColor;
	public Color playerMMColor;
	
	public int playerCount {
		get { return playerColliders.Count; }
	}
	
	void Awake () {
		playerColliders = new List<Collider>();
		SetColor();
	}

	void FixedUpdate () {
		
		// A player body destroyed or deactivated inside gets no exit event, so it leaves the list here.
		playerColliders.RemoveAll(c => c == null || !c.gameObject.activeInHierarchy);
		isPlayer = playerColliders.Count > 0;
		
		switch (catcher) {
		case BaseCatcher.player:
			// With catchSpeed 0.5, one second inside adds 0.5, so a capture takes two seconds of
			// presence; leaving drains the meter at the same rate.
			catchPoints += catchSpeed * Time.fixedDeltaTime * (isPlayer ? 1 : -1);
			if (catchPoints <= 0) {
				catchPoints = 0;
				catcher = BaseCatcher.none;
			} else if (catchPoints >= 1) {
				owner = catcher;
				SetColor();
				catcher = BaseCatcher.none;
			}
			catchPoints = Mathf.Clamp01(catchPoints);
			break;
		case BaseCatcher.none:
			catcher = (isPlayer ? BaseCatcher.player : BaseCatcher.none);
			// A base the player already owns never starts a capture, so its meter stays hidden.
			if (catcher == owner) { catcher = BaseCatcher.none; }
			break;
		}
		
		switch (catcher) {
		case BaseCatcher.player:
			if (!catchProgressBar.activeSelf) {
				catchProgressBar.SetActive(true);
			}
			catchProgressBarSprite.fillAmount = Mathf.Clamp01(catchPoints);
			break;
		default:
			if (catchProgressBar.activeSelf) {
				catchProgressBar.SetActive(false);
			}
			break;
		}
			
	}
	
	/// <summary>
	/// Only enemy, player and none set colors; for owner all, the meshes get black and the minimap
	/// material keeps its color. materials[i] picks which material slot of meshes[i] is tinted, so
	/// materials needs at least as many entries as meshes.
	/// </summary>
	public void SetColor() {
		Color c = Color.black;
		switch (owner) {
		case BaseCatcher.enemy:
			c = enemyColor;
			minimapRenderer.material.color = enemyMMColor;
			break;
		case BaseCatcher.player:
			c = playerColor;
			minimapRenderer.material.color = playerMMColor;
			break;
		case BaseCatcher.none:
			c = noneColor;
			minimapRenderer.material.color = noneMMColor;
			break;
		}
		for (int i = 0; i < meshes.Length; i++) {
			meshes[i].materials[materials[i]].color = c;
		}
	}
	
	
	
	
	void OnTriggerEnter(Collider other) {
		if (other.attachedRigidbody.gameObject.layer == playerLayer) {
			CheckCollListIn(other, playerColliders);
		}
	}
	
	/// <summary>
	/// Stay adds back a collider that is inside but was pruned or missed, for example one
	/// reactivated within the trigger.
	/// </summary>
	void OnTriggerStay(Collider other) {
		if (other.attachedRigidbody.gameObject.layer == playerLayer) {
			CheckCollListIn(other, playerColliders);
		}
	}
	
	
	void OnTriggerExit(Collider other) {
		if (other.attachedRigidbody.gameObject.layer == playerLayer) {
			CheckCollListOut(other, playerColliders);
		}
	}
	
	
	
	private void CheckCollListIn(Collider other, List<Collider> collList) {
		bool isListed = false;
		foreach (Collider c in collList) {
			if (c == other) {
				isListed = true;
				break;
			}
		}
		if (!isListed) {
			collList.Add(other);
		}
	}
	
	private void CheckCollListOut(Collider other, List<Collider> collList) {
		foreach (Collider c in collList) {
			if (c == other) {
				collList.Remove(c);
				break;
			}
		}
	}
}
