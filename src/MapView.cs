/*
 * Runs a four-item carousel of sprites p1 to p4 that trade positions and sorting orders as a ring.
 * StartUp plays four chained right rotations, which bring every item back to its own slot, then
 * starts a looping finger hint. Update, gated by MainRole.Instance.canUpdate, turns horizontal
 * swipes into rotations and press-release pairs on the same item into clicks. Only the item with
 * sorting order 5 or more reacts to clicks. Messenger events pause input while a window is open,
 * and one event resets the role's outfit and loads the MakeUp scene.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapView : CommonViewManager
{
	public BoxCollider2D bcd1;

	public BoxCollider2D bcd2;

	public BoxCollider2D bcd3;

	/// <summary>
	/// True while a rotation runs or after an item is picked; OnUpOut ignores releases while it is
	/// set.
	/// </summary>
	private bool m_isClick;

	/// <summary>
	/// Set only by NextGoGo and cleared nowhere here; once set, Update skips swipe handling and
	/// RotateBySelf just waits without running its callback.
	/// </summary>
	private bool m_isRotate;

	public Transform p1Trans;

	public Transform p2Trans;

	public Transform p3Trans;

	public Transform p4Trans;

	/// <summary>
	/// The list order p1..p4 defines the ring that RotateBySelf shifts.
	/// </summary>
	private List<Transform> rotList;

	private bool _loadComplete;

	/// <summary>
	/// Together with _autoMove this decides when canUpdate comes back: the intro must be done and
	/// no window open.
	/// </summary>
	private bool _windowClosed = true;

	private bool _autoMove = true;

	/// <summary>
	/// Keeps the finger hint looping; cleared by the first swipe or pick.
	/// </summary>
	private bool _fingerMove = true;

	private bool m_isFingerComplete;

	private Vector3 m_startFingerPos;

	private Vector3 m_endFingerPos;

	private string m_clickName;

	public Transform fingerTrans;

	/// <summary>
	/// Flips on each hint pass so the finger alternates sides.
	/// </summary>
	private bool _fingerDir;

	public override void StartUp()
	{
		// Makes StartUp run only once.
		if (this._loadComplete)
		{
			return;
		}
		this._loadComplete = true;
		// Input stays off during the intro rotations.
		MainRole.Instance.canUpdate = false;
		base.StartUp();
		this.rotList = new List<Transform>();
		this.rotList.Clear();
		this.rotList.Add(this.p1Trans);
		this.rotList.Add(this.p2Trans);
		this.rotList.Add(this.p3Trans);
		this.rotList.Add(this.p4Trans);
		// Each rotation shifts every item one slot, so after four passes in a ring of four each
		// item is back where it started.
		base.StartCoroutine(this.RotateBySelf(Dir.Right, delegate
		{
			base.StartCoroutine(this.RotateBySelf(Dir.Right, delegate
			{
				base.StartCoroutine(this.RotateBySelf(Dir.Right, delegate
				{
					base.StartCoroutine(this.RotateBySelf(Dir.Right, delegate
					{
						this.RORLMoveByFinger();
						this._autoMove = false;
						// If a window opened during the intro, OnMapWindowClose restores canUpdate
						// instead.
						if (this._windowClosed)
						{
							MainRole.Instance.canUpdate = true;
						}
					}));
				}));
			}));
		}));
	}

	public void Bcd1UnLock()
	{
		this.bcd1.transform.Find("lock").GetComponent<UIToolIconButton>().Unlock();
	}

	public void Bcd2UnLock()
	{
		this.bcd2.transform.Find("lock").GetComponent<UIToolIconButton>().Unlock();
	}

	public void Bcd3UnLock()
	{
		this.bcd3.transform.Find("lock").GetComponent<UIToolIconButton>().Unlock();
	}

	private IEnumerator RotateBySelf(Dir dir, Action cb = null)
	{
		// While m_isRotate is set nothing moves and cb is never called, so a chained sequence
		// stops here.
		if (!this.m_isRotate)
		{
			this.m_isClick = true;
			AudioManager.Instance.PlaySoundEffect("UI/Lock On Button", 1f, 0f, true);
			// All targets are read before anything moves. Right gives item i the position and
			// order of item i-1 (first wraps to last); Left gives it those of item i+1 (last wraps
			// to first). Example, Right: p1 takes p4's slot, p2 takes p1's.
			List<Vector3> posL = new List<Vector3>();
			posL.Clear();
			List<int> layerL = new List<int>();
			layerL.Clear();
			for (int i = 0; i < this.rotList.Count; i++)
			{
				if (dir == Dir.Left)
				{
					if (i != this.rotList.Count - 1)
					{
						posL.Add(this.rotList[i + 1].localPosition);
						layerL.Add(this.rotList[i + 1].GetComponent<SpriteRenderer>().sortingOrder);
					}
					else
					{
						posL.Add(this.rotList[0].localPosition);
						layerL.Add(this.rotList[0].GetComponent<SpriteRenderer>().sortingOrder);
					}
				}
				else if (dir == Dir.Right)
				{
					if (i == 0)
					{
						posL.Add(this.rotList[this.rotList.Count - 1].localPosition);
						layerL.Add(this.rotList[this.rotList.Count - 1].GetComponent<SpriteRenderer>().sortingOrder);
					}
					else
					{
						posL.Add(this.rotList[i - 1].localPosition);
						layerL.Add(this.rotList[i - 1].GetComponent<SpriteRenderer>().sortingOrder);
					}
				}
			}
			for (int j = 0; j < this.rotList.Count; j++)
			{
				// The lock image gets the same order as its item so it draws with it.
				Transform lockImg = this.rotList[j].Find("lock/lockImg");
				if (lockImg != null)
				{
					lockImg.GetComponent<SpriteRenderer>().sortingOrder = layerL[j];
				}
				this.rotList[j].GetComponent<SpriteRenderer>().sortingOrder = layerL[j];
				this.rotList[j].DOLocalMove(posL[j], 1f, false);
			}
			// Waiting a little longer than the 1s tween lets the next chained rotation read
			// finished positions.
			yield return new WaitForSeconds(1.1f);
			this.m_isClick = false;
			if (cb != null)
			{
				cb();
			}
		}
		else
		{
			yield return new WaitForSeconds(0.01f);
		}
		yield break;
	}

	private void LeftOrRightByFinger()
	{
		// Blocks a second swipe until the rotation callback clears it.
		if (this.m_isFingerComplete)
		{
			return;
		}
		if (Input.touchCount <= 0)
		{
			return;
		}
		if (Input.GetTouch(0).phase == TouchPhase.Began)
		{
			this.m_startFingerPos = Input.GetTouch(0).position;
		}
		this.m_endFingerPos = Input.GetTouch(0).position;
		// On release the start is set to the end, so the swipe test below never fires for that
		// frame.
		if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
		{
			this.m_startFingerPos = this.m_endFingerPos;
		}
		else if (!(this.m_startFingerPos == this.m_endFingerPos))
		{
			// A zero position marks a reset (mouse release or finished swipe), so no gesture is
			// measured until a new touch begins.
			if (!(this.m_startFingerPos == Vector3.zero) && !(this.m_endFingerPos == Vector3.zero))
			{
				float deltaX = Mathf.Abs(this.m_startFingerPos.x - this.m_endFingerPos.x);
				float deltaY = Mathf.Abs(this.m_startFingerPos.y - this.m_endFingerPos.y);
				// The move must be mostly horizontal and over 30 pixels. Example: start x=400, end
				// x=350, deltaX=50 → start−end=50 > 30 → Right; a move from 350 to 400 goes Left.
				if (deltaX > deltaY && deltaX > 30f)
				{
					this.m_isFingerComplete = true;
					this._fingerMove = false;
					if (this.m_startFingerPos.x - this.m_endFingerPos.x > 30f)
					{
						base.StartCoroutine(this.RotateBySelf(Dir.Right, delegate
						{
							// Reopens swipe detection and clears both positions for the next
							// touch.
							this.m_isFingerComplete = false;
							this.m_startFingerPos = Vector3.zero;
							this.m_endFingerPos = this.m_startFingerPos;
						}));
					}
					else
					{
						base.StartCoroutine(this.RotateBySelf(Dir.Left, delegate
						{
							this.m_isFingerComplete = false;
							this.m_startFingerPos = Vector3.zero;
							this.m_endFingerPos = this.m_startFingerPos;
						}));
					}
				}
			}
		}
	}

	private void CheckClickLv(string checkName)
	{
		// Stores the picked item's name on the role, stops the hint and shows the alert.
		MainRole.Instance.roleAssetPath = checkName;
		this._fingerMove = false;
		NameController.CreateAlert().Show(null);
		Debug.LogError("cheackName:" + checkName);
	}

	private IEnumerator GoToNextScene(string sceneName)
	{
		yield return new WaitForSeconds(0.6f);
		Loading loading = UnityEngine.Object.Instantiate<Loading>(Resources.Load<Loading>("Loading"));
		loading.nextScene = sceneName;
		yield break;
	}

	private void OnUpOut(GameObject ob)
	{
		// A release counts only on the same item that was pressed; m_clickName is cleared either
		// way.
		if (this.m_clickName != ob.name)
		{
			this.m_clickName = string.Empty;
			return;
		}
		this.m_clickName = string.Empty;
		if (ob == null || this.m_isClick)
		{
			return;
		}
		// Only the front item, with sorting order 5 or more, responds.
		if (ob.GetComponent<SpriteRenderer>().sortingOrder < 5)
		{
			return;
		}
		ob.transform.Find("lock").GetComponent<UIToolIconButton>().OnPointerClickByOther();
	}

	public void NextGoGo(GameObject ob)
	{
		// Same front-only rule as OnUpOut.
		if (ob.GetComponent<SpriteRenderer>().sortingOrder < 5)
		{
			return;
		}
		AudioManager.Instance.PlaySoundEffect("UI/button36", 1f, 0f, true);
		// Both flags lock the carousel: no more clicks, swipes or rotations.
		this.m_isClick = true;
		this.m_isRotate = true;
		float scale = 0.5f;
		Sequence s = DOTween.Sequence();
		// Squash and stretch around 0.5: 0.55×0.45, then 0.45×0.55, then back to 0.5, 0.5s in all.
		s.Append(ob.transform.DOScale(new Vector3(scale + 0.05f, scale - 0.05f, 1f), 0.15f));
		s.Append(ob.transform.DOScale(new Vector3(scale - 0.05f, scale + 0.05f, 1f), 0.2f));
		s.Append(ob.transform.DOScale(new Vector3(scale, scale, 1f), 0.15f));
		s.Play<Sequence>();
		s.OnComplete(delegate
		{
			ob.transform.Find("fg").GetComponent<SpriteRenderer>().DOFade(1f, 0.2f);
			this.CheckClickLv(ob.name);
		});
	}

	private void OnUpClick()
	{
		// Casts from the world point under the pointer, away from the camera, and takes the first
		// hit named p1 to p4.
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Vector3 direction = worldPoint - Camera.main.transform.position;
		RaycastHit2D[] hits = Physics2D.RaycastAll(worldPoint, direction);
		for (int i = 0; i < hits.Length; i++)
		{
			string name = hits[i].collider.name;
			if (name.Equals("p1") || name.Equals("p2") || name.Equals("p3") || name.Equals("p4"))
			{
				this.OnUpOut(hits[i].collider.gameObject);
				break;
			}
		}
	}

	private void OnDownClick()
	{
		// Records the pressed item so OnUpOut can match it on release.
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Vector3 direction = worldPoint - Camera.main.transform.position;
		RaycastHit2D[] hits = Physics2D.RaycastAll(worldPoint, direction);
		for (int i = 0; i < hits.Length; i++)
		{
			string name = hits[i].collider.name;
			if (name.Equals("p1") || name.Equals("p2") || name.Equals("p3") || name.Equals("p4"))
			{
				this.m_clickName = name;
				break;
			}
		}
	}

	private void Update()
	{
		// Off during the intro and while a map window is open.
		if (!MainRole.Instance.canUpdate)
		{
			return;
		}
		if (!this.m_isRotate)
		{
			this.LeftOrRightByFinger();
		}
		if (Input.GetMouseButtonUp(0))
		{
			// Clearing the swipe positions on release keeps a tap from being read as a swipe on
			// the next touch.
			this.m_startFingerPos = Vector3.zero;
			this.m_endFingerPos = this.m_startFingerPos;
			this.OnUpClick();
		}
		if (Input.GetMouseButtonDown(0))
		{
			this.OnDownClick();
		}
	}

	private void OnEnable()
	{
		Messenger.AddListener("MAP_WINDOW_OPEN", new Action(this.OnMapWindowOpen));
		Messenger.AddListener("MAP_WINDOW_CLOSE", new Action(this.OnMapWindowClose));
		// GO_TO_NEXT is bound to the parameterless GoToNextScene overload.
		Messenger.AddListener("GO_TO_NEXT", new Action(this.GoToNextScene));
	}

	private void OnDisable()
	{
		// Removal mirrors OnEnable so a disabled view gets no events.
		Messenger.RemoveListener("MAP_WINDOW_OPEN", new Action(this.OnMapWindowOpen));
		Messenger.RemoveListener("MAP_WINDOW_CLOSE", new Action(this.OnMapWindowClose));
		Messenger.RemoveListener("GO_TO_NEXT", new Action(this.GoToNextScene));
	}

	private void OnMapWindowOpen()
	{
		MainRole.Instance.canUpdate = false;
		this._windowClosed = false;
	}

	private void OnMapWindowClose()
	{
		this._windowClosed = true;
		// Input returns only once the intro rotations have finished.
		if (!this._autoMove)
		{
			MainRole.Instance.canUpdate = true;
		}
	}

	private void GoToNextScene()
	{
		// Clears every outfit and makeup field on the role to empty, null or zero, sets DIY shadow
		// and lipstick to default asset paths, then loads the MakeUp scene.
		MainRole.Instance.dressIndex = 0;
		MainRole.Instance.bracelet = string.Empty;
		MainRole.Instance.handbag = string.Empty;
		MainRole.Instance.necklace = string.Empty;
		MainRole.Instance.headwear = string.Empty;
		MainRole.Instance.headbwear = string.Empty;
		MainRole.Instance.earring = string.Empty;
		MainRole.Instance.shoes = string.Empty;
		MainRole.Instance.top = string.Empty;
		MainRole.Instance.bottom = string.Empty;
		MainRole.Instance.onePieces = string.Empty;
		MainRole.Instance.oneBPieces = string.Empty;
		MainRole.Instance.swim = string.Empty;
		MainRole.Instance.sport = string.Empty;
		MainRole.Instance.jacket = string.Empty;
		MainRole.Instance.facePaintTex = null;
		MainRole.Instance.blusherTex = null;
		MainRole.Instance.browTex = null;
		MainRole.Instance.eyeLashTex = null;
		MainRole.Instance.eyeLineTex = null;
		MainRole.Instance.contact = string.Empty;
		MainRole.Instance.hairIndex = 0;
		MainRole.Instance.hairhTex = null;
		MainRole.Instance.hairbTex = null;
		MainRole.Instance.lipstickTex = null;
		MainRole.Instance.diylipstickIndex = 0;
		MainRole.Instance.lipstickDiy1Tex = null;
		MainRole.Instance.lipstickDiy2Tex = null;
		MainRole.Instance.lipstickDiy3Tex = null;
		MainRole.Instance.diyShadowIndex = 0;
		MainRole.Instance.diyShadow = "BBL1002/MakeUp/DIYshadow4/11.png";
		MainRole.Instance.diylipstick = "BBL1002/MakeUp/DIYlipstick/6.png";
		MainRole.Instance.eyeShadowTex = null;
		MainRole.Instance.eyeShadowDiy1Tex = null;
		MainRole.Instance.eyeShadowDiy2Tex = null;
		MainRole.Instance.eyeShadowDiy3Tex = null;
		Loading loading = UnityEngine.Object.Instantiate<Loading>(Resources.Load<Loading>("Loading"));
		loading.nextScene = "MakeUp";
	}

	private void RORLMoveByFinger()
	{
		if (!this._fingerMove)
		{
			return;
		}
		// First call: _fingerDir false → dirIndex 1 → finger moves to x=-2; the next pass goes to
		// x=+2.
		int dirIndex = (!this._fingerDir) ? 1 : 0;
		this._fingerDir = !this._fingerDir;
		this.fingerTrans.localPosition = new Vector3(0f, -0.5f, 0f);
		this.fingerTrans.gameObject.SetActive(true);
		// Kills any earlier tween on the finger so two loops never run at once.
		this.fingerTrans.DOKill(false);
		Vector3 endValue = Vector3.zero;
		if (dirIndex == 0)
		{
			endValue = new Vector3(2f, -0.5f, 0f);
		}
		else
		{
			endValue = new Vector3(-2f, -0.5f, 0f);
		}
		this.fingerTrans.DOLocalMove(endValue, 1f, false).OnComplete(delegate
		{
			this.fingerTrans.gameObject.SetActive(false);
			// Loops each second until _fingerMove is false at the start of a pass.
			this.RORLMoveByFinger();
		});
	}
}
