/*
 * Holds one leaderboard row's Id, rank text and display name.
 */
using UnityEngine;

public class RankInfo : MonoBehaviour {

    public int Id;
    public string rank;
    public string name;

    public RankInfo(int ID)
    {
        Id = ID;
    }

}
