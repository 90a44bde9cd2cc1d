/*
 * Shows an arrow that slides along an orientation's down direction toward the ground below a
 * position, or toward a fixed drop of four steps when there is no ground. Set picks the target,
 * the good or bad asset, the facing and the loop duration. Update then replays the eased slide in
 * a loop while the level state allows it.
 */
using UnityEngine;

namespace BrivoMex
{
  public class FallArrow : MonoBehaviour
  {
    public const float SPEED = 1.0f;
    public const float DEATH_SPEED = 3.0f;
    public const float DEATH_HEIGHT = 4.0f;

    public GameObject assetGood;
    public GameObject assetBad;

    private Transform _transform;
    private bool death;
    private float time;
    private Vector3 positionTo = new Vector3();
    private Vector3 positionFrom = new Vector3();
    private float timeTotal = 1.0f;
    private float timeTotalInverse = 1.0f;
    private bool active = true;

    private void Awake()
    {
      _transform = transform;
    }

    private void Update()
    {
      // The loop only advances while the level is rotating, or during play with the camera in View
      // mode; otherwise the arrow holds its current point.
      if (PlayGlobal.level.state == PlayLevel.State.Rotating || 
        (PlayGlobal.level.state == PlayLevel.State.Play && PlayGlobal.camera.mode == PlayCamera.Mode.View))
      {
        if (active)
        {
          time += Time.deltaTime;

          if (time >= timeTotal)
          {
            // The modulo keeps the overshoot past timeTotal, so the loop restarts smoothly.
            time = time % timeTotal;
          }

          Lerp(time * timeTotalInverse);
        }
      }
    }

    private void OnDestroy()
    {
      
    }

    public void Set(Vector3 pPosition, Orientation pOrientation, bool pAllowReds = true)
    {
      GridObject _ground = PlayGlobal.level.grid.Ground(pPosition.x, pPosition.y, pPosition.z, pOrientation.downIndex, pOrientation.downValue);

      death = _ground == null;

      // Ground directly beneath (exactly one down step away) means there is no fall to show.
      active = _ground == null || _ground._transform.position != pPosition + pOrientation.down;
      
      // When reds are not allowed, a death arrow is switched off.
      active = pAllowReds ? active : !death && active;

      assetGood.SetActive(!death && active);
      assetBad.SetActive(death && active);

      positionFrom = pPosition + pOrientation.down;

      if (death)
      {
        positionTo = pPosition + pOrientation.down * DEATH_HEIGHT;
      }
      else
      {
        // The slide ends one step above the ground object.
        positionTo = _ground._transform.position + pOrientation.down * -1.0f;
      }

      // Rotates about Z toward the target, with a 90-degree offset.
      _transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(positionTo.y - pPosition.y, positionTo.x - pPosition.x) * 180.0f / Mathf.PI - 90.0f);

      Lerp(0.0f);

      float _distance = Mathf.Abs(positionTo[pOrientation.downIndex] - positionFrom[pOrientation.downIndex]);

      time = 0f;
      // Precedence makes this death ? DEATH_SPEED : (SPEED + distance*0.1). A death drop covers 3
      // units, giving 1s; a 3-unit normal fall gives 3/1.3, about 2.31s.
      timeTotal = _distance / (death ? DEATH_SPEED : SPEED + _distance * 0.1f);
      // The clamp stops a zero distance from dividing by zero.
      timeTotal = Mathf.Max(timeTotal, 0.0001f);
      timeTotalInverse = 1.0f / timeTotal;
    }

    private void Lerp(float pRatio)
    {
      // Death arrows accelerate with QuadraticIn, while normal falls use BounceOut.
      float _tween = death ? TweenHelper.Ease(0, 1, pRatio, TweenHelper.EaseType.QuadraticIn) : TweenHelper.Ease(0, 1, pRatio, TweenHelper.EaseType.BounceOut);

      _transform.position = Vector3.Lerp(positionFrom, positionTo, _tween);
    }
  }
}
