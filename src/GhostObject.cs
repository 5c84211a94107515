/*
 * Replays a recorded car run (Consts.RecordCar) as a ghost. SetCar shows the recorded car's model
 * as the first child with its colliders removed, so the ghost hits nothing. SetAnimation moves the
 * ghost to a frame of the record over the given time and tells how the race stands: 2 once the
 * record's clear frame is reached (the ghost parked first), 3 once its game over frame is reached,
 * 1 while the frame is past the data received so far (the ghost waits), else 0.
 */
using UnityEngine;
using DG.Tweening;

public class GhostObject : MonoBehaviour
{
    private Consts.RecordCar _recordCar = new Consts.RecordCar();

    public void SetRecordCar(Consts.RecordCar recordCar)
    {
        _recordCar = recordCar;
    }

    public Consts.RecordCar GetRecordCar()
    {
        return _recordCar;
    }

    public void SetCar(int carIndex)
    {
        var car = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/Object/" + Consts.MetaInfo.playerCarList[carIndex]), transform);
        car.transform.localPosition = Vector3.zero;
        car.transform.localEulerAngles = Vector3.zero;

        foreach (var col in car.GetComponentsInChildren<Collider>())
            Destroy(col);
    }

    public int SetAnimation(int frame, float time)
    {
        if (_recordCar.gameClearFrame != -1 && frame >= _recordCar.gameClearFrame)
            return 2;

        if (_recordCar.gameOverFrame != -1 && frame >= _recordCar.gameOverFrame)
            return 3;

        if (frame >= _recordCar.listPosition.Count || frame >= _recordCar.listEulerAngles.Count)
            return 1;

        // The record holds world positions; the ghost sits under the Player group.
        transform.DOKill();
        transform.DOLocalMove(transform.parent.InverseTransformPoint(_recordCar.listPosition[frame]), time).SetEase(Ease.Linear);
        transform.DORotate(_recordCar.listEulerAngles[frame], time).SetEase(Ease.Linear);

        return 0;
    }
}
