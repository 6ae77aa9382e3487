/*
 * Runs the home scene visuals: PreLoad seeds a placeholder rank list, StartUp starts a looping
 * sprite carousel and shows the UI buttons, and a play tap stops the carousel, bounces the button
 * and spawns a Loading prefab bound for the Map scene. The carousel is a coroutine that restarts
 * itself each cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
public class HomeView : CommonViewManager 
{
	public SpriteRenderer bgSr;
	public Transform p1Trans;
	public Transform p2Trans;
	public Transform p3Trans;
	public Transform p4Trans;
	public Transform p5Trans;
	public Transform rootTrans;
	public float speed;
	/// <summary>
	/// Cleared by the first play tap, from either OnClick or OnPlayClick, so the scene change is
	/// requested once.
	/// </summary>
	bool m_isPlay = true;
    private bool _isStart;  //是否载入home界面
    private List<Transform> _queue;
    /// <summary>
    /// qLayer is the sorting order of both the entering clone and the leaving item; qEnPos is where
    /// each clone appears and qDePos is where the oldest item exits.
    /// </summary>
    private int qLayer = 1;
    private Vector3 qEnPos = new Vector3(-4.8f, 1.7f, 0f);
    private Vector3 qDePos = new Vector3(3f, 2f, 0f);
	private string[] m_girlName = new string[]{
		"Mary","Patricia","Linda","Barbara","Elizabeth","Jennifer","Maria","Susan","Margaret","Dorothy","Lisa","Nancy","Karen","Betty","Helen","Sandra","Donna","Carol","Ruth","Sharon","Michelle","Laura","Sarah","Kimberly","Deborah","Jessica","Shirley","Cynthia","Angela","Melissa"
	};
	public override void PreLoad()
	{
		// Builds the list only when none exists. Entries get Ids 10001 to 10030 and ranks "1" to
		// "30"; i = 0 gives Id 10001, rank "1" and the first name.
		if(MainRole.Instance.rankInfoList == null)
		{
			MainRole.Instance.rankInfoList = new List<RankInfo>() ;
			MainRole.Instance.rankInfoList.Clear();
			for(int i = 0;i < 30;i++)
			{
				RankInfo rinfo = new RankInfo (10000 + i + 1);
                rinfo.name = m_girlName[i % m_girlName.Length];
				rinfo.rank = (i + 1).ToString();
				MainRole.Instance.rankInfoList.Add(rinfo);
			}
			Debug.LogError("candyLength" + MainRole.Instance.rankInfoList.Find(ri => ri.Id == 10030).name);
		}
	}

    public override void StartUp()
    {
        // The guard makes repeated calls do nothing, so only one carousel coroutine is started.
        if (_isStart) return;
        _isStart = true;

        AudioManager.Instance.PlaySoundEffect("UI/springlogo", 1, 0);
        InitQueue();
        StartCoroutine(RotateBySelf());
        HomeController.Instance.uiController.ShowOtherButtons();
    }

    private void InitQueue()
    {
        _queue = new List<Transform>();
        _queue.Clear();
        _queue.Add(p1Trans);
        _queue.Add(p2Trans);
        _queue.Add(p3Trans);
        _queue.Add(p4Trans);
        _queue.Add(p5Trans);
    }

    private IEnumerator RotateBySelf()
    {
        // Each cycle copies the last item, fades it in from qEnPos at the front, and shifts
        // everything one slot. With five items the queue holds six during the tween, and the last
        // one is destroyed afterwards, so the count returns to five.
        Transform cloneTrans = Instantiate(_queue[_queue.Count - 1]);
        cloneTrans.name = _queue[_queue.Count - 1].name;
        cloneTrans.parent = rootTrans;
        cloneTrans.localPosition = qEnPos;
        cloneTrans.localScale = Vector3.one * 1.7f;
        cloneTrans.GetComponent<SpriteRenderer>().sortingOrder = qLayer;
        cloneTrans.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0f);
        _queue.Insert(0, cloneTrans);

        List<Vector3> mPosL = new List<Vector3>();
        mPosL.Clear();
        List<int> mLayerL = new List<int>();
        mLayerL.Clear();

        // Targets come from the next item's current position and layer, so item i moves to where
        // item i+1 was and the final item goes to qDePos with qLayer.
        for (int i = 1; i < _queue.Count; i++)
        {
            mPosL.Add(_queue[i].localPosition);
            mLayerL.Add(_queue[i].GetComponent<SpriteRenderer>().sortingOrder);
        }
        mPosL.Add(qDePos);
        mLayerL.Add(qLayer);
        for (int i = 0; i < _queue.Count; i++)
        {
            _queue[i].GetComponent<SpriteRenderer>().sortingOrder = mLayerL[i];
            _queue[i].DOLocalMove(mPosL[i], speed).SetEase(Ease.InCirc);
            if (i == 0)
            {
                _queue[i].GetComponent<SpriteRenderer>().DOFade(1, speed);
            }
            if (i == _queue.Count - 1)
            {
                _queue[i].GetComponent<SpriteRenderer>().DOFade(0, speed);
            }
            _queue[i].Find("fg").GetComponent<SpriteRenderer>().sortingOrder = _queue[i].GetComponent<SpriteRenderer>().sortingOrder;
            // The item landing on sorting order 5 becomes the featured one: its fg overlay fades
            // in, it grows to 1.8 and drops to y = -0.5. Other items shrink to 1.7 and hide fg.
            if (_queue[i].GetComponent<SpriteRenderer>().sortingOrder == 5)
            {
                AudioManager.Instance.PlaySoundEffect("OTH/Camera 2", 1, 0);
                _queue[i].Find("fg").GetComponent<SpriteRenderer>().DOFade(1, speed);
                _queue[i].DOScale(new Vector3(1.8f, 1.8f, 1f), speed);
                _queue[i].DOLocalMoveY(-0.5f, speed);
            }
            else
            {
                _queue[i].DOScale(new Vector3(1.7f, 1.7f, 1f), speed);
                _queue[i].Find("fg").GetComponent<SpriteRenderer>().DOFade(0, speed);
            }
        }

        // Waits past the tween length before removing the exited item and starting the next cycle
        // from a new coroutine.
        yield return new WaitForSeconds(speed + 0.3f);
        Transform t = _queue[_queue.Count - 1];
        _queue.Remove(t);
        DestroyImmediate(t.gameObject);
        t = null;
        StartCoroutine(RotateBySelf());
    }

	private void OnClick(SpriteLayerInputManager.TouchEvent evt)
	{
		float scale = 1.0f;
		switch(evt.pointerOnObject.name)
		{
		case "LogoObj":
			{
				// The collider is off during the 0.5 s squash-and-stretch (0.15 + 0.2 + 0.15), so
				// taps cannot restart it midway.
				evt.pointerOnObject.GetComponent<Collider2D>().enabled = false;
				AudioManager.Instance.PlaySoundEffect("OTH/summerlogo",1,0);
				ParticleSystem ps = evt.pointerOnObject.GetComponentInChildren<ParticleSystem> ();
				if (ps) {
					ps.Play ();
				}
				scale = 1;
				Sequence sq = DOTween.Sequence ();
				sq.Append (evt.pointerOnObject.transform.DOScale(new Vector3(scale + 0.05f,scale - 0.05f,1f),0.15f));
				sq.Append (evt.pointerOnObject.transform.DOScale(new Vector3(scale - 0.05f,scale + 0.05f,1f),0.2f));
				sq.Append (evt.pointerOnObject.transform.DOScale(new Vector3(scale,scale,1f),0.15f));
				sq.Play ();
				sq.OnComplete(()=>
				{
					evt.pointerOnObject.GetComponent<Collider2D>().enabled = true;
				});
			}
			break;
			case "btnSpr":
				{
					if(m_isPlay)
					{
						m_isPlay = false;
						// Stops the carousel loop; tweens already running continue.
						StopAllCoroutines();
						AudioManager.Instance.PlaySoundEffect("UI/button36",1,0);
						scale = 1.05f;
						Transform target = evt.pointerOnObject.transform;
						Sequence sq = DOTween.Sequence ();
						sq.Append (target.DOScale(new Vector3(scale + 0.1f,scale - 0.1f,1f),0.2f));
						sq.Append (target.DOScale(new Vector3(scale - 0.1f,scale + 0.1f,1f),0.2f));
						sq.Append (target.DOScale(new Vector3(scale,scale,1f),0.15f));
						sq.Play ();
						// After the 0.55 s bounce, the particles and the play sound start and the
						// Map scene is requested with a 1.5 s delay.
						sq.OnComplete(()=>
						{
                            evt.pointerOnObject.transform.Find("ps").GetComponent<Particle2DSystem>().Play();
							AudioManager.Instance.PlaySoundEffect("UI/button_play",1,0);
							NextScene ("Map", 1.5f);
						});
					}
				}
				break;
		}
	}

	private void NextScene(string sceneName, float time)
	{
		Loading load = Instantiate(Resources.Load<Loading>("Loading"));
		load.nextScene = sceneName;
		load.delay = time;
	}

	/// <summary>
	/// Same play sequence as the btnSpr case, for a caller passing the object directly.
	/// </summary>
	public void OnPlayClick(GameObject obj)
	{
		if(m_isPlay)
		{
			m_isPlay = false;
			StopAllCoroutines();
			AudioManager.Instance.PlaySoundEffect("UI/button36",1,0);
			float scale = 1;
			Sequence sq = DOTween.Sequence ();
			Transform target = obj.transform;
			sq = DOTween.Sequence ();
			sq.Append (target.DOScale(new Vector3(scale + 0.1f,scale - 0.1f,scale),0.2f));
			sq.Append (target.DOScale(new Vector3(scale - 0.1f,scale + 0.1f,scale),0.2f));
			sq.Append (target.DOScale(new Vector3(scale,scale,scale),0.15f));
			sq.Play ();
			sq.OnComplete(()=>
			{
                obj.transform.Find("ps").GetComponent<Particle2DSystem>().Play();
				AudioManager.Instance.PlaySoundEffect("UI/button_play",1,0);
				NextScene ("Map", 1.5f);
			});
		}
	}
}
