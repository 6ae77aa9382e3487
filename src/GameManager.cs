/*
 * Lazily created singleton, a plain class rather than a component. It holds shared flags that
 * other code reads and writes, and the string constants used as event names, such as those
 * GamePageManager passes to Messenger. Each constant's value equals its own name.
 */
using UnityEngine;

/// <summary>
/// 游戏管理器
/// </summary>
public class GameManager {
    private static GameManager m_Instance;

	public GameObject savedBoy;

	public bool isChangeCloth;

	public bool isUiChangeCloth;

	//用以判断点击事件是否禁用
	public int clickS = 0;
    /// <summary>
    /// Starts true, so clicks are allowed until some code clears it.
    /// </summary>
    public bool canClick = true;

    public int sLv = -1;

    /// <summary>
    /// Created on the first read and returned on every later one. Because it is a static plain
    /// object rather than a MonoBehaviour, scene loads do not reset its fields.
    /// </summary>
    public static GameManager Instance {
        get {
            if (m_Instance == null) {
                m_Instance = new GameManager();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Only the "rate_us" preference is reset.
    /// </summary>
    public void ResetAll() {
        PlayerPrefs.SetInt("rate_us", 0);
    }

    //解锁人物
    public const string EVENT_UNLOCK_CARACTERS = "EVENT_UNLOCK_CARACTERS";
    //解锁服装
    public const string EVENT_UNLOCK_DRESSUP = "EVENT_UNLOCK_DRESSUP";
    //解锁妆容
    public const string EVENT_UNLOCK_MAKEUP = "EVENT_UNLOCK_MAKEUP";
    //改变进度条事件
    public const string EVENT_UIEVENT_SET_PROGRESS = "EVENT_UIEVENT_SET_PROGRESS";
    //给予东西改变进度条
    public const string EVENT_UIEVENT_GIVE_PROGRESS = "EVENT_UIEVENT_GIVE_PROGRESS";
    //画画时改变进度条
    public const string EVENT_UIEVENT_PAINTER_PROGRESS = "EVENT_UIEVENT_PAINTER_PROGRESS";
    //改变进度条的开始
    public const string EVENT_UIEVENT_BEGIN_PROGRESS = "EVENT_UIEVENT_BEGIN_PROGRESS";
    //改变进度条的结束
    public const string EVENT_UIEVENT_END_PROGRESS = "EVENT_UIEVENT_END_PROGRESS";
    //进度条完成事件
    public const string EVENT_UIEVENT_OVER_PROGRESS = "EVENT_UIEVENT_OVER_PROGRESS";
    //弹框
    public const string EVENT_POPUP = "EVENT_POPUP";
    //场景摄像头动画结束
    public const string CAMERA_ABOUT = "CAMERA_ABOUT";
    //首次进入场景摄像头动画开始
    public const string CAMERA_START = "CAMERA_START";
    //首次进入场景摄像头动画结束
    public const string CAMERA_END = "CAMERA_END";
    //打开沙滩摄像头动画
    public const string BEACH_WIPE_ABOUT = "BEACH_WIPE_ABOUT";
    //打开地图界面
    public const string MAP_WINDOW_OPEN = "MAP_WINDOW_OPEN";
    //关闭地图界面
    public const string MAP_WINDOW_CLOSE = "MAP_WINDOW_CLOSE";
    //跳转下一个场景
    public const string GO_TO_NEXT = "GO_TO_NEXT";

    //弹框地图
    public const string GO_TO_MAKEUP_VOTE = "GO_TO_MAKEUP_VOTE";

    /// <summary>
    /// Paired with GO_TO_MAKEUP_VOTE; like every constant here, its value is its name.
    /// </summary>
    public const string GO_TO_MAKEUP_RANK = "GO_TO_MAKEUP_RANK";

    //UI up自动播放妆容后弹框
    public const string MAKEUP_YES = "MAKEUP_YES";

    /// <summary>
    /// Counterpart of MAKEUP_YES for the other answer of the same popup.
    /// </summary>
    public const string MAKEUP_NO = "MAKEUP_NO";
}
