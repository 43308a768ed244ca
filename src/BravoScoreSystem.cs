/*
 * Registers scores in a dictionary keyed by each score's enum name so they can later be fetched by
 * enum value. Adding a duplicate key or asking for an unregistered one logs an error instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BravoScoreSystem<T> : MonoBehaviour where T : struct, IConvertible, IComparable, IFormattable 
{
	protected Dictionary<string, BravoScore<T>> scores = new Dictionary<string, BravoScore<T>>();
	
	public BravoScore<T> AddScore(BravoScore<T> _newScore)
	{
		if(!scores.ContainsKey(_newScore.GetKey()))
		{
			// ScoreType.ToString() is the same string GetKey returns, so the check and the insert
			// use one key.
			scores.Add(_newScore.ScoreType.ToString(), _newScore);
		}
		else
		{
			Debug.LogError(string.Format("You are triying to add a new score: {0} but this score already exist in scores collection.", _newScore));
		}
		
		return _newScore;
	}
	
	public BravoScore<T> GetScore(T _type)
	{
		if(scores.ContainsKey(_type.ToString()))
		{
			return scores[_type.ToString()];
		}
		
		Debug.LogError(string.Format("You are triying to get a score: {0} that doesn't exist, add first to score system.", _type));
		
		// Callers get null for an unregistered type and must check for it.
		return null;
	}
	
	public void ResetScores()
	{
		scores.Clear();
	}
	
	public Dictionary<string, BravoScore<T>> GetScores()
	{
		// Returns the dictionary this system uses itself, so callers' changes affect the
		// registered scores.
		return scores;
	}
}
