// Stand-in for Smart Crosshair: the crosshair component; keeps whether the aim is on an enemy (it draws nothing).
using UnityEngine;

public class SmartCrosshair : MonoBehaviour
{
    public bool aimingAtEnemy;

    public void isAimingAtEnemy(bool value)
    {
        aimingAtEnemy = value;
    }
}
