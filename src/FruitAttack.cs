/*
 * Makes the owning monster throw one attack, either at the target position or at one of four
 * points around it, chosen by a random roll. On the first entry it builds five points from the
 * target and the midpoint of fruit monsters 2 and 3, and keeps them for later entries. Fruit of
 * type 0 always counts as hitting the player, but is then aimed beside the side points. The attack
 * starts 1.5 units above the owner.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

[ActionCategory("FPS")]
public class FruitAttack : FsmStateAction
{
    public FsmOwnerDefault gameObject;
    public FsmVector3 targetPosition;

    private Vector3 attackFrom;
    private Vector3 attackTo;
    Vector3 lineDirection = Vector3.zero;
    Vector3 tangent = Vector3.up;
    Vector3 centerPosition;
    Vector3[] positions;
    float hitRate;
    float random;
    MonsterInfo monsterInfo;
    bool isHitPlayer;
    public override void OnEnter()
    {
        var go = gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value;
        if (go == null) 
        {
            return;
        }
        if (GameController.Instance.AllLiveMonsters.ContainsKey(go))
        { 
            monsterInfo = GameController.Instance.AllLiveMonsters[go];
        }
        attackFrom = go.transform.position + new Vector3(0, 1.5f, 0);
        if (positions == null || positions.Length <= 0)
        {
            positions = new Vector3[5];
            centerPosition = (GameController.Instance.AllFruitMonsters[2].transform.position + GameController.Instance.AllFruitMonsters[3].transform.position) / 2;

            // This is one unit from the target toward the centre. positions[1] mirrors it one unit
            // away from the centre, and positions[2] lies two more units beyond positions[1].
            positions[0] = (centerPosition - targetPosition.Value) / Vector3.Distance(centerPosition, targetPosition.Value) + targetPosition.Value;
            positions[1] = 2 * targetPosition.Value - positions[0];
            positions[2] = 2 * positions[1] - positions[0];
            lineDirection = positions[2] - positions[1];
            // OrthoNormalize normalizes lineDirection, makes tangent perpendicular to it, and
            // rewrites positions[3] as perpendicular to both. The next line scales it by the
            // 2-unit distance from positions[1] to positions[2] and offsets it from positions[1].
            // positions[4] mirrors it on the other side.
            Vector3.OrthoNormalize(ref lineDirection, ref tangent, ref positions[3]);
            positions[3] = positions[3] * Vector3.Distance(positions[1], positions[2]) + positions[1];
            positions[4] = 2 * positions[1] - positions[3];
            // Integer division gives 20, so the roll from 0 to 100 falls into five bands of 20: up
            // to 20 hits the player, and (20,40], (40,60], (60,80] and (80,100] pick positions[1]
            // to positions[4].
            hitRate = 100 / positions.Length;
        }
        random = Random.value * 100;
        if (random <= hitRate || monsterInfo.CurrentFruitData.Type == 0)
        {
            isHitPlayer = true;
            attackTo = targetPosition.Value;
        }
        else if (random > hitRate && random <= 2 * hitRate)
        {
            isHitPlayer = false;
            attackTo = positions[1];
        }
        else if (random > 2 * hitRate && random <= 3 * hitRate)
        {
            isHitPlayer = false;
            attackTo = positions[2];
        }
        else if (random > 3 * hitRate && random <= 4 * hitRate)
        {
            isHitPlayer = false;
            attackTo = positions[3];
        }
        else if (random > 4 * hitRate && random <= 5 * hitRate)
        {
            isHitPlayer = false;
            attackTo = positions[4];
        }

        if (isHitPlayer)
        {
            attackTo += new Vector3(0, 1.8f, 0);
        }

        // For type 0 the aim is replaced by a point 2 units along z from positions[3] (roll below
        // 50) or along minus z from positions[4]. This overwrite also drops the 1.8 lift added
        // above.
        if (monsterInfo.CurrentFruitData.Type == 0)
        {
            if (random < 50)
            {
                attackTo = positions[3] + new Vector3(0, 0, 2);
            }
            else
            {
                attackTo = positions[4] + new Vector3(0, 0, -2);
            }
        }
        monsterInfo.Attack(attackFrom,  attackTo);
        if (isHitPlayer)
        {
            // Takes the 1.8 lift back off the stored aim after the attack has been sent.
            attackTo -= new Vector3(0, 1.8f, 0);
        }
        Finish();
    }
}
