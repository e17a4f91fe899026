/*
 * Plays an obstacle's break-apart effect when it is hit and removes the obstacle once the
 * half-second animation ends.
 */
using UnityEngine;
using DG.Tweening;

public class RacingObstacle : MonoBehaviour
{
    public SpriteRenderer shadow;
    public SpriteRenderer[] items;

    public void Hit()
    {
        Destroy(GetComponent<Collider2D>());
        shadow.DOFade(0, 0.1f);
        foreach (var item in items)
        {
            var rotateZ = Random.Range(-180f, 180f);
            // Each piece flies to a random point within 4 units of local (1,1), spinning as it
            // goes and fading out over its last 0.2 seconds.
            var shotPos = Random.insideUnitCircle * 4 + Vector2.one;
            item.transform.DOLocalRotate(new Vector3(0, 0, rotateZ), 0.5f, RotateMode.FastBeyond360);
            item.transform.DOLocalMove(shotPos, 0.5f);
            item.DOFade(0, 0.2f).SetDelay(0.3f);
        }
        Destroy(gameObject, 0.5f);
    }
}
