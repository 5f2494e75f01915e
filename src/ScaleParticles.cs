/*
 * Keeps the sizes of child particles in step with the UI root's scale. Awake records each start
 * size normalized to the reference scale scaleRoot, and UpdateScale multiplies those stored sizes
 * by the root's current scale relative to scaleRoot.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScaleParticles : MonoBehaviour {

    const float scaleRoot = 0.0015625f;
    
    UIRoot uiRoot;

    List<float> initialSizes = new List<float>();

    // Use this for initialization
    void Awake () {

        uiRoot = GameObject.FindObjectOfType<UIRoot>();

        Vector3 currentUIRootScale = uiRoot.transform.localScale;

        float currentUiScale = 1;
        // If the root is at twice scaleRoot, a start size of 10 is stored as 5, so UpdateScale at
        // that same scale gives back 10.
        if (currentUIRootScale.x != scaleRoot)
        {
            currentUiScale = scaleRoot / currentUIRootScale.x;
        }


        var particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {            
            initialSizes.Add(particle.startSize * currentUiScale);
        }
    }

    public void UpdateScale()
    {
        Vector3 currentUIRootScale = uiRoot.transform.localScale;

        float currentUiScale = currentUIRootScale.x / scaleRoot;

        int index = 0;
        var particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            // Sizes are matched to particle systems by position, so the children must be the same
            // in number and order as they were in Awake.
            float size = initialSizes[index];
            particle.startSize = size * currentUiScale;
            index++;
        }
    }
}
