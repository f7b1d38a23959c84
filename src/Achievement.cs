/*
 * Holds one achievement's settings: its category, an identifier, a goal value, a progress
 * percentage and a completed flag.
 */
using UnityEngine;
using System;

public class Achievement : MonoBehaviour
{

    public Achievement.Type type;
    public string achievementID;
	public int achievementGoal;
	public double percentage;
	public bool completed;

	public enum Type{
		score,
        session,
		shop,
        powerup,
        voidLevel
	}
}
