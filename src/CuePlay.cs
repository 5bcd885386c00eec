using UnityEngine;

public class CuePlay : MonoBehaviour {

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    void OnMouseDown()
    {
        // Looks the component up by name on every click; the GameObject needs a collider for
        // OnMouseDown to fire.
        CriAtomSource cue_click_sound = (CriAtomSource)GetComponent("CriAtomSource");
        cue_click_sound.Play();
    }
}
