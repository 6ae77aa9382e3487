/*
 * Cycles three indicator objects as a looping animation. All three start hidden. Every half-second
 * step shows one more object until all three are visible, and the step after that hides them all
 * so the cycle begins again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CandyLoading : MonoBehaviour
{
    // Start is called before the first frame update
    public GameObject ob1;
    public GameObject ob2;
    public GameObject ob3;
    void Start()
    {
        ob1.SetActive(false);
        ob2.SetActive(false);
        ob3.SetActive(false);
        StartCoroutine(LoadingNext(ob1, ob2, ob3));
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator LoadingNext(GameObject ob1, GameObject ob2, GameObject ob3)
    {
        yield return new WaitForSeconds(0.5f);
        if (!ob1.activeSelf && !ob2.activeSelf && !ob3.activeSelf)
        {
            ob1.SetActive(true);
        }
        else if (ob1.activeSelf && !ob2.activeSelf && !ob3.activeSelf)
        {
            ob2.SetActive(true);
        }
        else if (ob1.activeSelf && ob2.activeSelf && !ob3.activeSelf)
        {
            ob3.SetActive(true);
        }
        else
        {
            ob1.SetActive(false);
            ob2.SetActive(false);
            ob3.SetActive(false);
        }
        // Each step starts a fresh coroutine and lets the current one end, so the animation
        // repeats until the object is deactivated or destroyed. One full cycle is four steps of
        // 0.5 s, so 2 seconds.
        StartCoroutine(LoadingNext(ob1, ob2, ob3));
    }
}
