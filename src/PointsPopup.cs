/*
 * Spawns a floating score number near a shared reference point, using the camera's rotation. It
 * counts the number up, drifts it upward and fades it out, then destroys the object.
 */
using TMPro;
using UnityEngine;

public class PointsPopup : MonoBehaviour
{
    private TextMeshPro textmesh;
    private float _duration = 1.25f;

    public static PointsPopup Create(float pointsAmount, Color color)
    {
        var position = Singleton<GameAssetHelper>.Instance.PointsPopupReferencePoint.position +
                       Random.insideUnitSphere * 0.25f;

        var pointsPopupObject = Object.Instantiate(
            Singleton<GameAssetHelper>.Instance.PointsPopup,
            position,
            RenriMexUtils.getCamera().transform.rotation);

        var pointsPopup = pointsPopupObject.GetComponent<PointsPopup>();
        pointsPopup.Setup(pointsAmount, color);

        return pointsPopup;
    }

    private void Awake()
    {
        textmesh = transform.GetComponent<TextMeshPro>();
    }

    public void Setup(float pointsAmount, Color color)
    {
        textmesh.color = color;

        // The count runs over the first half of the lifetime and shows the absolute value, so a
        // change of -5 counts from 0 to 5 with no sign.
        LeanTween.value(textmesh.gameObject, 0f, Mathf.Abs(pointsAmount), _duration * 0.5f)
            .setOnUpdate(value => { textmesh.text = value.ToString("n0"); });

        LeanTween.move(gameObject, transform.position + 0.5f * Vector3.up, _duration).setEaseOutCirc();

        // Fading starts after a third of the duration and lasts the full duration, so the object
        // lives about 1.25 + 0.41 = 1.66 s before Destroy.
        LeanTween.value(1f, 0f, _duration)
            .setDelay(_duration * 0.33f).setEaseInCubic()
            .setOnUpdate(val =>
            {
                var _textColor = textmesh.color;
                _textColor.a = val;
                textmesh.color = _textColor;
            })
            .setOnComplete(() => { Destroy(gameObject); });
    }
}
