/*
 * Builds and animates the on-screen boneyard panel of undealt tiles and lets the opponent draw
 * from it. SetUpBoneyard creates one tile per DominoController.boneYard entry in the matching grid
 * child and registers it in allDominoesDPS and boneyardDPS. The panel slides between two anchor
 * objects with DOTween. OpponentTakeFromBoneyard picks a random boneyard tile, pulses its scale,
 * moves it to the opponent's hand list at once, and reparents it after a delay.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoneyardController : MonoBehaviour
{
    public DominoController dc;
    public GameController gc;

    public bool boneyardOnScreen;

    public List<GameObject> placeholders = new List<GameObject>();
    public List<DominoPrefabScript> boneyardDPS = new List<DominoPrefabScript>();

    public GameObject onScreenPosition;
    public GameObject offScreenPosition;
    public GameObject GridParent;
    public GameObject BoneyardPanel;
    public GameObject blockingPanel;

    public void Awake()
    {
        foreach (Transform child in GridParent.transform)
        {
            placeholders.Add(child.gameObject);
        }
    }

    public void SetUpBoneyard(bool move)
    {
        for (int i = 0; i < dc.boneYard.Count; i++)
        {
            // GetChild(i) needs GridParent to have at least boneYard.Count children. With 14 tiles
            // left after dealing, children 0 to 13 each get a tile, and a shortfall throws. No
            // number objects are activated here.
            DominoPrefabScript prefab_dps = Instantiate(dc.dominoPrefab, GridParent.transform.GetChild(i), false).GetComponent<DominoPrefabScript>();
            prefab_dps.topNumber = dc.boneYard[i].topNo;
            prefab_dps.bottomNumber = dc.boneYard[i].bottomNo;
            prefab_dps.doubleDotsBool = dc.boneYard[i].doubleDots;

            dc.allDominoesDPS.Add(prefab_dps);
            boneyardDPS.Add(prefab_dps);
        }
        // With move false the tiles are built, but the panel stays put and boneyardOnScreen is
        // unchanged.
        if (move)
        {
            boneyardOnScreen = true;
            MoveOnBoneyard();
        }
    }

    public void MoveOnBoneyard()
    {
        BoneyardPanel.transform.DOMove(onScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
        blockingPanel.SetActive(false);
    }

    public void MoveOffBoneyard()
    {
        BoneyardPanel.transform.DOMove(offScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
    }
    

    public void MoveBoneyard()
    {
        // The flag flips first, so the two checks below act as an if/else that picks the new
        // position.
        boneyardOnScreen = !boneyardOnScreen;
        if (boneyardOnScreen)
        {
            MoveOnBoneyard();
        }
        if (!boneyardOnScreen)
        {
            MoveOffBoneyard();
        }
    }

    public void OpponentTakeFromBoneyard()
    {
        // Integer Random.Range excludes its maximum, so the pick is 0 to Count-1; an empty
        // boneyard gives index 0 and throws.
        DominoPrefabScript dPS = boneyardDPS[UnityEngine.Random.Range(0, boneyardDPS.Count)];
        GameObject domino = dPS.transform.gameObject;

        // Grows by 0.1 on each axis over 0.5 s. The next tween captures the pre-growth scale now
        // and starts after 0.5 s, shrinking the tile back to it.
        domino.transform.DOScale(new Vector3(domino.transform.localScale.x + 0.1f, domino.transform.localScale.y + 0.1f, domino.transform.localScale.z + 0.1f), 0.5f);
        domino.transform.DOScale(domino.transform.localScale, 0.5f).SetDelay(.5f);
        StartCoroutine(WaitAndSetOppParent(domino));

        // The hand and boneyard lists change at once, while the reparent waits for the coroutine.
        gc.opponentDominoDPS.Add(dPS);
        boneyardDPS.Remove(dPS);
    }

    public IEnumerator WaitAndSetOppParent(GameObject dom)
    {
        // 0.6 s falls inside the shrink tween, which ends at 1.0 s.
        yield return new WaitForSeconds(.6f);
        dom.transform.SetParent(dc.opponentHandParent.transform);
    }
}
