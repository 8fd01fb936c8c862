using UnityEngine;

/// <summary>
/// Muzzle flash of a gun: each shot shows the flash for flashTime; ShootWithCase also ejects a
/// shell case from the muzzle that is destroyed after caseLifeTime.
/// </summary>
public class GunScript : MonoBehaviour
{
    public GameObject flash;
    public float flashTime = 0.05f;
    public GameObject casePrefab;
    public float caseLifeTime = 2f;

    public void ShootGun()
    {
        flash.SetActive(true);
        CancelInvoke("HideFlash");
        Invoke("HideFlash", flashTime);
    }

    public void ShootWithCase()
    {
        ShootGun();
        GameObject shell = Instantiate(casePrefab, transform.position, transform.rotation) as GameObject;
        Destroy(shell, caseLifeTime);
    }

    void HideFlash()
    {
        flash.SetActive(false);
    }
}
