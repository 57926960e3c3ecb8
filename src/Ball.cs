/*
 * Lets the player aim the ball by dragging and fires it on release. Drag start records a local
 * touch point, and each drag update turns the offset into a rounded angle, rotates the ball,
 * stretches the edge bar to the drag length and reports the angle to GameScene. On a release past
 * 50 units, isFlying blocks further drags and the edge bar shrinks. Force is applied only when
 * that tween ends. Start tints the ball between two pool colors by level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Ball : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Rigidbody2D rigidBody;

    public RectTransform rtEdge;
    public GameObject objArrow;
    public GameObject objOutLine;
    public Image imgOutLine;
    public Image imgCircle;
    public float angle;

    public bool isFlying;

    private Vector2 touchBeginPosition;

    private float ballSpeed = 1300;

    #region MonoBehaviour

    private void Start()
    {
        // Blends this level block's color with the next one, wrapping at the list end; e.g. with
        // COLOR_PER_LEVEL 5 and level 7, colors 1 and 2 are mixed at 2/5.
        Color _colorToSet = Color.Lerp(SpritePool.Instance.ballColors[GameData.Instance.currentLevel / SpritePool.Instance.COLOR_PER_LEVEL % SpritePool.Instance.ballColors.Count],
                                       SpritePool.Instance.ballColors[((GameData.Instance.currentLevel / SpritePool.Instance.COLOR_PER_LEVEL) + 1) % SpritePool.Instance.ballColors.Count],
                                       ((float)(GameData.Instance.currentLevel % SpritePool.Instance.COLOR_PER_LEVEL)) / SpritePool.Instance.COLOR_PER_LEVEL);

        imgOutLine.color = _colorToSet;
        imgCircle.color = _colorToSet;
    }

    #endregion


    #region Public Method

    public void ShowFinish()
    {
        objOutLine.SetActive(true);
        rtEdge.DOSizeDelta(new Vector2(34, 400), 0.8f).SetDelay(0.4f);

        // Turns the ball to face its flight direction; the -90 undoes the +90 offset used when
        // aiming.
        float _angle = Mathf.Atan2(rigidBody.velocity.y, rigidBody.velocity.x) * Mathf.Rad2Deg;
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _angle - 90));
    }


    #endregion


    #region Private Method

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (isFlying)
            return;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), eventData.position, Camera.main, out touchBeginPosition);

        GameScene.Instance.SetAngleVisible(true);
        objArrow.SetActive(true);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isFlying)
            return;

        Vector2 _touchEndPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), eventData.position, Camera.main, out _touchEndPos);

        float _distance = Vector2.Distance(touchBeginPosition, _touchEndPos);

        Vector2 _dir = _touchEndPos - touchBeginPosition;
        // The +90 measures the angle from straight up, so a drag pointing straight down (dir along
        // -y) gives 0.
        angle = Mathf.Atan2(_dir.y, _dir.x) * Mathf.Rad2Deg + 90;
        angle = (float)System.Math.Round(angle, System.MidpointRounding.AwayFromZero);

        if (_distance < 50)
        {
            GameScene.Instance.SetAngleVisible(false);
            objArrow.SetActive(false);
        }
        else
        {
            GameScene.Instance.SetAngleVisible(true);
            objArrow.SetActive(true);
        }

        // Atan2 returns -180..180, so after the +90 the angle spans -90..270 and is wrapped into
        // 0..360.
        if (angle < 0)
            angle += 360;

        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));

        rtEdge.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _distance);

        GameScene.Instance.SetAngle(angle);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isFlying)
            return;

        Vector2 _touchEndPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), eventData.position, Camera.main, out _touchEndPos);
        // A drag shorter than 50 units counts as cancelled: nothing fires and the aim visuals are
        // reset.
        if (Vector2.Distance(touchBeginPosition, _touchEndPos) < 50)
        {
            EventSystem.current.currentInputModule.DeactivateModule();
            GameScene.Instance.SetAngleVisible(false);
            objArrow.SetActive(false);
            rtEdge.DOSizeDelta(new Vector2(34, 0), 0.1f);
            return;
        }
        // Adds 90 again so the launch follows the direction the ball's rotated up axis points.
        var dir = DegreeToVector2(angle + 90);
        isFlying = true;
        rtEdge.DOSizeDelta(new Vector2(34, 0), 0.4f).SetEase(Ease.InBack)
        .OnComplete(() =>
        {
            rigidBody.AddForce(dir.normalized * ballSpeed);
            GameScene.Instance.SetAngleVisible(false);
            objArrow.SetActive(false);
            objOutLine.SetActive(false);
        });

        // Reported at once, before the tween finishes and force is applied.
        GameScene.Instance.OnBallFired();
    }

    public static Vector2 RadianToVector2(float radian)
    {
        return new Vector2(Mathf.Cos(radian), Mathf.Sin(radian));
    }

    public static Vector2 DegreeToVector2(float degree)
    {
        return RadianToVector2(degree * Mathf.Deg2Rad);
    }

    #endregion
}
