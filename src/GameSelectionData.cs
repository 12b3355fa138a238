/*
 * Serializable snapshot of three game slots, holding each slot's text and active flag, copied from
 * a Load instance.
 */
using System;
using UnityEngine;

[Serializable]
public class GameSelectionData
{
    public string GameText1;
    public string GameText2;
    public string GameText3;
    public bool GameActive1;
    public bool GameActive2;
    public bool GameActive3;

    /// <summary>
    /// Values are copied once here, and later changes to load don't reach this object.
    /// </summary>
    public GameSelectionData(Load load)
	{
        GameText1 = load.GameText1;
        GameText2 = load.GameText2;
        GameText3 = load.GameText3;
        GameActive1 = load.gameActicve1;
        GameActive2 = load.gameActicve2;
        GameActive3 = load.gameActicve3;
    }
}
