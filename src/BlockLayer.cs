/*
 * Spawns a blocking overlay prefab by resource name, and removes the most recently started one now
 * or after a delay.
 */
using UnityEngine;

public class BlockLayer : MonoBehaviour {
	static BlockLayer m_instance;

	public BlockLayer()
	{

	}
	void Start () 
	{
		m_instance = this;
	}

	public static void Show(string name = "BlockLayer")
	{
		GameObject.Instantiate (Resources.Load<BlockLayer> (name));
	}

	public static void Remove(float delay = 0)
	{
		if(m_instance)
		{
			if(delay > 0)
				m_instance.Invoke ("Dispose", delay);
			else
				m_instance.Dispose ();
		}
	}
	public void Dispose()
	{
		Destroy (gameObject);
		if (m_instance == this)
			m_instance = null;
	}
}
