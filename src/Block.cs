/*
 * Tracks a block's hit points, plays a coloured hit effect on each collision and reports each hit
 * to GameScene, flagging when the block dies. A ball entering a warp trigger is moved to another
 * warp block in the level, spending both. A looping fade on a copy of the object image shows a
 * hint.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Block : MonoBehaviour {

	public bool isLive = true;
	public bool isWarp = false;
	public GameObject effect;
	public GameObject img;
	public RectTransform rtGlow;

	/// <summary>
	/// Defaults to 1 when the block has no HP label, so a single hit destroys it.
	/// </summary>
	int hp = 1;
	Collider2D col;
	GameObject objHint;
	Text txtHp;

	void Awake() {
		col = GetComponent<Collider2D>();
		Transform transHp = transform.Find("Text - Block HP");
		if (transHp != null) {
			txtHp = transHp.GetComponent<Text>();
			hp = int.Parse(txtHp.text);
		}
		if (isWarp) {
			col.isTrigger = true;
		}
	}

	void OnCollisionEnter2D(Collision2D coll) {
		
		hp--;

		Image imgEffect = effect.transform.Find("Box Effect").Find("Box").GetComponent<Image>();
		imgEffect.color = SpritePool.Instance.hitEffectColors[Random.Range(0, SpritePool.Instance.hitEffectColors.Count)];
		// Deactivating first lets an effect still active from an earlier hit be enabled again.
		effect.SetActive(false);
		effect.SetActive(true);

		if (coll.contacts.Length > 0) {
			rtGlow.position = coll.contacts[0].point;
		}

		if (hp == 0) {
			isLive = false;
			col.enabled = false;
			img.SetActive(false);
			if (txtHp != null) {
				txtHp.gameObject.SetActive(false);
			}
			GameScene.Instance.OnBlockHit(this, coll, true);
		} else {
			if (txtHp != null) {
				txtHp.text = hp.ToString();
				// Kills any running punch and resets the scale so repeated hits do not start from
				// a mid-tween scale.
				txtHp.rectTransform.DOKill();
				txtHp.rectTransform.localScale = Vector3.one;
				txtHp.rectTransform.DOPunchScale(new Vector3(0.4f, 0.4f), 0.2f);
			}
			GameScene.Instance.OnBlockHit(this, coll, false);
		}

	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag("Player")) {
			Ball ball = other.GetComponent<Ball>();
			if (ball != null) {
				foreach (Block block in GameScene.Instance.currentLevel.blocks) {
					// Each other block still flagged as warp moves the ball there and marks both
					// blocks as used.
					if (block.isWarp && block != this) {
						isWarp = false;
						col.enabled = false;
						isLive = false;

						block.isWarp = false;
						block.col.enabled = false;
						block.isLive = false;

						// Velocity is saved and restored around the move so the ball keeps its
						// speed and direction after teleporting.
						Vector2 tempVelocity = ball.rigidBody.velocity;
						ball.rigidBody.velocity = Vector2.zero;
						ball.transform.localPosition = block.transform.localPosition;
						ball.rigidBody.velocity = tempVelocity;
					}
				}
			}
		}
	}

	public void ShowFinishEffect() {
		Image imgEffect = effect.transform.Find("Box Effect").Find("Box").GetComponent<Image>();
		imgEffect.color = SpritePool.Instance.lastHitEffectColors;
		effect.SetActive(false);
		effect.SetActive(true);
	}

	public void ShowWarpEffect() {
	}

	public void ShowHint() {
		Transform transObj = transform.Find("Image - Object");
		if (transObj != null) {
			objHint = Instantiate(transObj.gameObject, transform);
			Image img = objHint.GetComponent<Image>();
			img.color = new Color32(255, 223, 0, 255);
			Sequence s = DOTween.Sequence();
			s.Append(img.DOFade(1f, 0.01f));
			s.Append(img.DOFade(0f, 0.8f));
			s.AppendInterval(0.3f);
			// Loops until HideHint kills it through its target, the hint image.
			s.SetLoops(-1);
			s.SetTarget(img);
		}
	}

	public void HideHint() {
		if (objHint != null) {
			objHint.GetComponent<Image>().DOKill();
			Destroy(objHint);
		}
	}

}
