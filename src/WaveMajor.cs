/*
 * Holds one wave parsed from XML and steps through its subwaves. SetWaveAttributes fills in the
 * id, the bonus, and each subwave's unit total and release amount. GetNextSubWave hands out
 * subwaves in order. CurrentSubWave is the 1-based index of the last subwave returned (0 before
 * the first) and is used to index those lists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//Main data for XML waves
public class WaveMajor
{
	public string waveId;
	public int bonus;
	
	public List<int> totalUnitsSubwaves = new List<int>();
	public List<int> releaseAmountSubwaves = new List<int>(); 
	
	public int totalSubwaves;
	private int currentSubwave;
	
	private bool activated;
	
	private ArrayList subWavesArray = new ArrayList();
	
	public WaveMajor()
	{}
	
	public void SetWaveAttributes(ArrayList waveAttributesArray, ArrayList subwavesAl)
	{		
		waveId = System.Convert.ToString(waveAttributesArray[0]);
		bonus = System.Convert.ToInt32(waveAttributesArray[1]);
		subWavesArray = subwavesAl;
		totalSubwaves = subWavesArray.Count;
		
		//Fill up the size and release data
		for(int i=2; i<waveAttributesArray.Count; i+=2)
		{
			// After the id and bonus, attributes come in pairs. For example, [id, bonus, 10, 4, 8,
			// 2] gives unit totals [10, 8] and release amounts [4, 2].
			totalUnitsSubwaves.Add( System.Convert.ToInt32(waveAttributesArray[i]) );
		}
		//Fill up release amount for each subwave
		for(int i=3; i<waveAttributesArray.Count; i+=2)
		{
			releaseAmountSubwaves.Add( System.Convert.ToInt32(waveAttributesArray[i]) );
		}
	}
	
	public ArrayList GetNextSubWave()
	{	
		// Returns null once every subwave has been handed out, and the counter is never reset.
		if(subWavesArray.Count > currentSubwave)
		{
			currentSubwave++;
			return subWavesArray[currentSubwave-1] as ArrayList;
		}
		return null;
	}
	
	public bool HasMoreSubWaves()
	{
		if(currentSubwave < totalSubwaves)
			return true;
			
		return false;
	}
	
	public int WaveId
	{
		get{
			return System.Convert.ToInt32(waveId);
		}
	}
	
	public int CurrentSubWave
	{
		get{ return currentSubwave; }
	}
	
	public bool Activated
	{
		get{ return activated; }
		set{ activated = value; }
	}
}
