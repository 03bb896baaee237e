using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    //Objeto de UI del progreso
    public Image progressFill;

    //Objeto de UI del progreso
    public Text progressPercent;

    //Animator del personaje
    public Animator mainAnimator;

    private AsyncOperation async;
    private GlobalManager objGlobal;
    private float beginProgress;

    //Empieza la animación
    void Start()
    {
        // The scene must contain an active object named obj_global that has a GlobalManager.
        objGlobal = GameObject.Find("obj_global").GetComponent<GlobalManager>();

        mainAnimator.SetBool("walk", true);

        // The int overload of Random.Range excludes the maximum, so the bar starts between 40 and
        // 59.
        beginProgress = Mathf.CeilToInt(Random.Range(40, 60));
        SetProgressBar(beginProgress);

        // StartCoroutine runs up to the first yield right away, so async is set before the first
        // Update.
        StartCoroutine("StartLevel");
    }

    //Cada frame
    void Update()
    {
        // The remaining range is scaled by load progress, so a start of 50 with progress 0.5 shows
        // 75.
        int progress = Mathf.CeilToInt(beginProgress + (async.progress * (100 - beginProgress)));
        SetProgressBar(progress);
    }

    //Establece la barra de carga
    void SetProgressBar(float progress)
    {
        // fillAmount expects a value from 0 to 1.
        progressFill.fillAmount = progress / 100;
        progressPercent.text = progress + "%";
    }

    //Ir al nivel
    IEnumerator StartLevel()
    {
        async = SceneManager.LoadSceneAsync(objGlobal.sceneLoad);
        yield return async;
    }
}
