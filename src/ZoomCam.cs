/*
 * Zooms an orthographic camera through two buttons, a slider and a two-finger pinch. Every path
 * goes through SetZoom, which clamps the size, tweens the camera and syncs the slider.
 * Subscriptions are made in OnEnable and cleared in OnDisable, so each enable resets the zoom to
 * its default. The pinch tracks both fingers in the shared lists currentPosV2 and oldPosV2, which
 * need at least two elements.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;
using UnityEngine.EventSystems;
using UniRx.Triggers;
using DG.Tweening;

public class ZoomCam : MonoBehaviour
{
    [Header("Настройки")]
    public float zoomStepButton = 1f;
    public float zoomStepTouch = 0.1f;
    public float minZoom = 7f;
    public float defaultZoom = 10f;
    public float maxZoom = 13f;
    public Camera cam;
    public Game game;

    [Header("UI")]
    public Slider zoomSlider;
    public Button zoomUpBtn;
    public Button zoomDownBtn;

    private CompositeDisposable dis;
    public List<Vector2> currentPosV2;
    public List<Vector2> oldPosV2;

    private void OnEnable()
    {

        dis = new CompositeDisposable();

        zoomSlider.minValue = minZoom;
        zoomSlider.maxValue = maxZoom;

        SetZoom(defaultZoom);
        
        zoomUpBtn.OnClickAsObservable().Subscribe(_ =>
        {
            // A smaller orthographic size shows less of the scene, so the up button zooms in.
            SetZoom(cam.orthographicSize - zoomStepButton);
            VSound.Click();
        })
            .AddTo(dis);

        zoomDownBtn.OnClickAsObservable().Subscribe(_ =>
        {
            SetZoom(cam.orthographicSize + zoomStepButton);
            VSound.Click();
        })
            .AddTo(dis);

        zoomSlider.OnValueChangedAsObservable().Subscribe(SetZoom)
            .AddTo(dis);
        
        // Handles finger 0 and runs only during a multi-touch; finger 1 has a mirror handler
        // below. A zero old position means there is no previous sample yet; the distance is compared
        // only once both fingers have one, so a finger that has not moved yet gives no stale sample.
        game.fireMode.screenBtn.OnDragAsObservable().Where(x => x.pointerId == 0 && Input.touchCount >= 2).Subscribe(x =>
        {
            currentPosV2[0] = x.position;

            if (oldPosV2[0] != Vector2.zero && oldPosV2[1] != Vector2.zero)
            {
                if (Vector2.Distance(currentPosV2[0], currentPosV2[1]) > Vector2.Distance(oldPosV2[0], oldPosV2[1]))
                {
                    // The size changes by zoomStepTouch times the change in finger distance:
                    // spreading from 200 to 220 pixels with a step of 0.1 lowers the size by 2.
                    SetZoom(cam.orthographicSize - (zoomStepTouch * Mathf.Abs(Vector2.Distance(currentPosV2[0], currentPosV2[1]) - Vector2.Distance(oldPosV2[0], oldPosV2[1]))));
                }
                else if (Vector2.Distance(currentPosV2[0], currentPosV2[1]) < Vector2.Distance(oldPosV2[0], oldPosV2[1]))
                {
                    SetZoom(cam.orthographicSize + (zoomStepTouch * Mathf.Abs(Vector2.Distance(currentPosV2[0], currentPosV2[1]) - Vector2.Distance(oldPosV2[0], oldPosV2[1]))));
                }
            }

            oldPosV2[0] = currentPosV2[0];
        })
            .AddTo(dis);
        game.fireMode.screenBtn.OnDragAsObservable().Where(x => x.pointerId == 1 && Input.touchCount >= 2).Subscribe(x =>
        {
            currentPosV2[1] = x.position;

            if (oldPosV2[0] != Vector2.zero && oldPosV2[1] != Vector2.zero)
            {
                if (Vector2.Distance(currentPosV2[0], currentPosV2[1]) > Vector2.Distance(oldPosV2[0], oldPosV2[1]))
                {
                    SetZoom(cam.orthographicSize - (zoomStepTouch * Mathf.Abs(Vector2.Distance(currentPosV2[0], currentPosV2[1]) - Vector2.Distance(oldPosV2[0], oldPosV2[1]))));
                }
                else if (Vector2.Distance(currentPosV2[0], currentPosV2[1]) < Vector2.Distance(oldPosV2[0], oldPosV2[1]))
                {
                    SetZoom(cam.orthographicSize + (zoomStepTouch * Mathf.Abs(Vector2.Distance(currentPosV2[0], currentPosV2[1]) - Vector2.Distance(oldPosV2[0], oldPosV2[1]))));
                }
            }

            oldPosV2[1] = currentPosV2[1];
        })
            .AddTo(dis);
        // Lifting a finger clears both previous samples, so the next pinch starts without a jump.
        game.fireMode.screenBtn.OnPointerUpAsObservable().Subscribe(_ =>
        {
            oldPosV2[0] = Vector2.zero;
            oldPosV2[1] = Vector2.zero;
        })
            .AddTo(dis);
    }

    public void SetZoom(float value)
    {
        value = Mathf.Clamp(value, minZoom, maxZoom);

        cam.DOOrthoSize(value, 0.1f);

        // Setting the slider raises its change event and calls SetZoom again with the same value;
        // this check ends that round.
        if (zoomSlider.value != value)
        {
            zoomSlider.value = value;
        }
    }

    private void OnDisable()
    {
        // Clear disposes the subscriptions; a new CompositeDisposable is made on the next enable.
        dis.Clear();
    }
}
