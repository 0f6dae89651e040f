using UnityEngine;

public class MarkerArrow : MonoBehaviour
{
    public float textureSpeed;
    //life span is 1/ textureSpeed and also times by 2 because it goes from start to end of texture and back to start again.
    public float lifeSpan;//in seconds
    private float currentLife;

    private Material TheMaterial;
    public bool loop = false;

    #region Mono Behaviour

    void Awake()
    {
        Config();
        textureSpeed *= 2;
        // After doubling, the speed gives one forward and back pass, e.g. a speed of 0.5 becomes
        // 1, so the life span is 1 second. Any lifeSpan set in the inspector is overwritten.
        lifeSpan =1 / textureSpeed;       
    }

    public void Config()
    {
        TheMaterial = renderer.material;
        TheMaterial.mainTextureOffset = new Vector2(0, TheMaterial.mainTextureOffset.y);
        currentLife = 0;
        gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        // Non-looping arrows deactivate once their life ends; Config reactivates them.
        if (currentLife >= lifeSpan && loop == false)
        {
            gameObject.SetActive(false);
            return;
        }
        currentLife += Time.deltaTime;
        float lerp = Mathf.Lerp(0, -1, currentLife * textureSpeed);
        TheMaterial.mainTextureOffset = new Vector2(lerp, TheMaterial.mainTextureOffset.y);
        if (loop == true)
        {
            // Lerp clamps at -1, so a looping arrow restarts from zero once the offset reaches the
            // end.
            if (TheMaterial.mainTextureOffset.x <= -1)
            {
                currentLife = 0;
            }
        }        
    }

    #endregion
}
