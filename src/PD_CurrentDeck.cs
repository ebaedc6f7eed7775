/*
 * Serializable deck holder: an ordered list of hero ids, empty by default.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PD_CurrentDeck
{
    #region FIELD

    //currentdeck
    public List<HeroId> currentDeckHeroes = new List<HeroId>();

    #endregion
}
