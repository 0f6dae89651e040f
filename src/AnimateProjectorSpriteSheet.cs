/*
 * Animates a projector by cutting one sprite-sheet texture into Columns×Rows separate textures in
 * Awake and assigning them in turn to the projector material's texture property. A coroutine steps
 * through the frames at FramesPerSecond while the component is enabled, and stops after one pass
 * when RunOnce is set. The material is copied first so other projectors sharing it are unaffected,
 * unless a ProjectorFadeInOut component is present.
 */
using System.Collections;
using UnityEngine;

public class AnimateProjectorSpriteSheet : MonoBehaviour {
        public int Columns = 6;
        public int Rows = 5;
		
        public float FramesPerSecond = 10f;
        public bool RunOnce = true;

        private Texture2D[] spirteList;
        public Texture2D sourceRect;

        /// <summary>
        /// 6×5 frames at 10 fps gives 3 seconds.
        /// </summary>
        public float RunTimeInSeconds { get { return 1.0f/FramesPerSecond*(Columns*Rows); } }

        public string texturePropertiesInShader= "_MainTex";

        private Material materialCopy;

        void Awake() {
       
           // With ProjectorFadeInOut present the shared material is used as it is.
           if (this.GetComponent<ProjectorFadeInOut>() != null) {       
            } 
            else {
               materialCopy = new Material(this.GetComponent<Projector>().material);
               this.GetComponent<Projector>().material = materialCopy;

            }
            SplitTexture();
        }

        void OnEnable () { StartCoroutine ("UpdateTiling"); }
        void OnDisable () { StopCoroutine ("UpdateTiling"); }

        void OnDestroy () {
            if (spirteList != null) {
                foreach (Texture2D t in spirteList) { if (t != null) { Destroy(t); } }
            }
            if (materialCopy != null) { Destroy(materialCopy); }
        }

        IEnumerator UpdateTiling () {

         // Read at coroutine start, which comes after Awake, so this is the copied material when
         // one was made.
         Material tempM = this.GetComponent<Projector>().material;
         float wait = 1f / FramesPerSecond;

         while(true) {
         
                
                for(int i=0; i<Rows*Columns; i++) {                     
                     tempM.SetTexture(texturePropertiesInShader,spirteList[i]);
                                          
                     yield return new WaitForSeconds (wait);
                }

            if(RunOnce==true)   { yield break; }
        }
        }
        //we split our texture at runtime according to the amounts of rows and columns we passed in
        void SplitTexture () {

            int i = 0;      
            // Integer division drops leftover edge pixels; a 600×500 sheet gives 100×100 frames.
            int width = sourceRect.width / Columns;
            int height = sourceRect.height / Rows;

            spirteList = new Texture2D[Columns*Rows];
            
            // Rows run from the top because GetPixels counts y from the bottom, so frame 0 is the
            // top-left cell.
            for(int j=Rows-1; j>=0; j--)  {
                for(int k=0; k<Columns; k++) {
                    Color[] sprite = sourceRect.GetPixels(k*width,j*height,width,height);
                    Texture2D tempText= new Texture2D(width,height); 
                    tempText.SetPixels(sprite);
                    tempText.wrapMode = TextureWrapMode.Clamp;
                    tempText.Apply();                     
                    spirteList[i]= tempText;
                    i++;
                }
            }

       }   
}
