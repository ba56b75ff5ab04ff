/*
 * Lists the sprite a weapon piece shows for each camouflage index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using RaceGames;
using UniRx;

public class CamoItem : MonoBehaviour
{
    public List<Sprite> camo;
}
