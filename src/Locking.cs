using UnityEngine;

//Bloquear el acceso al teclado y toques mientras se realizan complemetos
public class Locking : MonoBehaviour
{
    /// <summary>
    /// The count is static and shared by every Locking instance, so locks nest across callers.
    /// </summary>
    static int lockCounter = 0;
    GameObject objLock;

    void LogTrace(string message)
    {
    }

    void Start()
    {
        // GameObject.Find only finds active objects, so Lock must be active when Start runs.
        objLock = GameObject.Find("Lock");

        LogTrace("Start = " + lockCounter);
    }


    //Establecer el bloqueo
    public void Lock()
    {
        // The overlay is only shown when the count goes from exactly 0 to 1.
        if (lockCounter == 0)
        {
            objLock.SetActive(true);
        }

        lockCounter++;

        LogTrace("Lock " + lockCounter);
    }

    //Retirar el bloqueo
    public void Unlock()
    {
        // The overlay is hidden only when the count returns to exactly 0.
        lockCounter--;

        LogTrace("Unlock " + lockCounter);

        if (lockCounter == 0)
        {
            objLock.SetActive(false);
        }
        else if(lockCounter < 0)
        {
            Debug.LogWarning("Warning. lockCounter = " + lockCounter);
        }
    }

    //Resetea el contador por si acaso
    public void ResetCounter()
    {
        // This only resets the count and leaves the overlay's active state unchanged.
        lockCounter = 0;

        LogTrace("Reset " + lockCounter);
    }

    public bool IsLock()
    {
        if (lockCounter > 0)
        {
            return true;
        }

        return false;
    }
}
