// Stand-in for Photon PUN classic: the PhotonTransformView position/rotation models and controls.
using UnityEngine;

/// <summary>
/// The position model here has only these three settings. Photon's model also has a TeleportEnabled
/// switch, but this stub always teleports once the distance is exceeded.
/// </summary>
[System.Serializable]
public class PhotonTransformViewPositionModel
{
    public bool SynchronizeEnabled;
    public float TeleportIfDistanceGreaterThan = 3f;
    public float InterpolateLerpSpeed = 10f;
}

[System.Serializable]
public class PhotonTransformViewRotationModel
{
    public bool SynchronizeEnabled;
    public float InterpolateLerpSpeed = 10f;
}

public class PhotonTransformViewPositionControl
{
    readonly PhotonTransformViewPositionModel model;
    Vector3 networkPosition;
    bool received;

    public PhotonTransformViewPositionControl(PhotonTransformViewPositionModel model)
    {
        this.model = model;
    }

    // Moves toward the last received position; jumps there when it is far.
    public Vector3 UpdatePosition(Vector3 currentPosition)
    {
        if (!received)
        {
            return currentPosition;
        }
        if (Vector3.Distance(currentPosition, networkPosition) > model.TeleportIfDistanceGreaterThan)
        {
            return networkPosition;
        }
        return Vector3.Lerp(currentPosition, networkPosition, Time.deltaTime * model.InterpolateLerpSpeed);
    }

    public void OnPhotonSerializeView(Vector3 currentPosition, PhotonStream stream, PhotonMessageInfo info)
    {
        if (!model.SynchronizeEnabled)
        {
            return;
        }
        if (stream.isWriting)
        {
            stream.SendNext(currentPosition);
        }
        else
        {
            networkPosition = (Vector3)stream.ReceiveNext();
            received = true;
        }
    }
}

public class PhotonTransformViewRotationControl
{
    readonly PhotonTransformViewRotationModel model;
    Quaternion networkRotation;
    bool received;

    public PhotonTransformViewRotationControl(PhotonTransformViewRotationModel model)
    {
        this.model = model;
    }

    public Quaternion GetRotation(Quaternion currentRotation)
    {
        return received ? Quaternion.Lerp(currentRotation, networkRotation, Time.deltaTime * model.InterpolateLerpSpeed) : currentRotation;
    }

    public void OnPhotonSerializeView(Quaternion currentRotation, PhotonStream stream, PhotonMessageInfo info)
    {
        if (!model.SynchronizeEnabled)
        {
            return;
        }
        if (stream.isWriting)
        {
            stream.SendNext(currentRotation);
        }
        else
        {
            networkRotation = (Quaternion)stream.ReceiveNext();
            received = true;
        }
    }
}
