/*
 * Passes the clip rectangle of the parent NGUI panel to the materials of two skinned meshes every
 * frame, including in edit mode, so a 3D hero model and its tribe model are clipped like the
 * panel's widgets. Awake caches the panel and both materials only outside play mode. Update lazily
 * builds the shader property ID tables and the panel reference, then works out the clip range and
 * a rotation angle for this object. SetClipping fills in any missing material, converts the values
 * and writes the same two vectors to both materials.
 */
using UnityEngine;

namespace ProjectA
{

    [ExecuteInEditMode]
    public class UI_HeroCardTest : MonoBehaviour
    {
        public SkinnedMeshRenderer heroRenderer;
        public SkinnedMeshRenderer tribeRenderer;

        /// <summary>
        /// When true, the clip range is shifted by this object's panel-local position and the
        /// panel-to-object z rotation is used; when false, the raw panel range and an angle of 0
        /// are sent.
        /// </summary>
        public bool myPanel = true;

        private UIPanel _panel;
        private Material _material;
        private Material _materialtribe;

        /// <summary>
        /// Parallel tables of shader property IDs indexed by clip slot 0 to 3, built once in
        /// Update; SetClipping reads the same index from both.
        /// </summary>
        private int[] ClipRange;
        private int[] ClipArgs;

        /// <summary>
        /// When set, SetClipping gives range.w the sign of range.y.
        /// </summary>
        public bool changeDivide;

        #region Unity Function
        void Awake()
        {
            // In play mode nothing is cached here, so the panel and materials come from the null
            // checks in Update and SetClipping instead.
            if (Application.isPlaying)
            {
                return;
            }

            _panel = transform.parent.GetComponent<UIPanel>();
            _material = Application.isPlaying ? heroRenderer.material : heroRenderer.sharedMaterial;
            _materialtribe = Application.isPlaying ? tribeRenderer.material : tribeRenderer.sharedMaterial;
        }

        void Update()
        {
            if (null == ClipRange)
            {
                ClipRange = new int[4]
                {
                    Shader.PropertyToID("_ClipParam"),
                    Shader.PropertyToID("_ClipRange1"),
                    Shader.PropertyToID("_ClipRange2"),
                    Shader.PropertyToID("_ClipRange3")
                };
            }

            if (null == ClipArgs)
            {
                ClipArgs = new int[4]
                {
                    Shader.PropertyToID("_OriginPos"),
                    Shader.PropertyToID("_ClipArgs1"),
                    Shader.PropertyToID("_ClipArgs2"),
                    Shader.PropertyToID("_ClipArgs3")
                };
            }

            if (null == _panel)
            {
                _panel = transform.parent.GetComponent<UIPanel>();
            }

            float angleZ = 0.0f;
            // Vector4 is a struct, so editing cr below leaves the panel's own clip range
            // unchanged.
            Vector4 cr = _panel.drawCallClipRange;

            UIPanel parent = _panel;

            Vector3 panelLocalPos = parent.transform.localPosition;
            Vector3 panelPos = parent.transform.position;

            Vector3 thisLocalPos = transform.localPosition;
            Vector3 thisPos = transform.position;

            Vector3 parentLocalPos = transform.parent.localPosition;
            Vector3 parentPos = transform.parent.position;

            if(myPanel)
            {
                // 뽑기 연출에는 myPanel을 false로 사용. 일단 자체 패널 적용안해놓은 상태라서..

                Vector3 clippos = parent.cachedTransform.InverseTransformPoint(transform.position);

                // Makes the clip centre relative to this object; for example, a panel range x of
                // 100 with the object at panel-local x 30 gives cr.x = 70.
                cr.x = cr.x - clippos.x;
                cr.y = cr.y - clippos.y;

                Vector3 thisrot = transform.rotation.eulerAngles;
                Vector3 panelrot = parent.cachedTransform.rotation.eulerAngles;
                // The difference is wrapped by NGUIMath.WrapAngle, so a raw difference of 350
                // degrees becomes -10; only z is used.
                Vector3 diffrot = panelrot - thisrot;

                diffrot.x = NGUIMath.WrapAngle(diffrot.x);
                diffrot.y = NGUIMath.WrapAngle(diffrot.y);
                diffrot.z = NGUIMath.WrapAngle(diffrot.z);

                angleZ  = diffrot.z;
            }


            // Only clip slot 0 is ever written.
            SetClipping(0, cr, _panel.clipSoftness, angleZ);
        }
        #endregion

        private void SetClipping(int index, Vector4 cr, Vector2 soft, float angle)
        {
            // Converts degrees to radians with the sign flipped: 90 becomes -π/2, so the args get
            // sin = -1 and cos = 0.
            angle = angle * (Mathf.PI / -180.0f);

            if (null == _material)
            {
                _material = Application.isPlaying ? heroRenderer.material : heroRenderer.sharedMaterial;
            }
            
            if (null == _materialtribe)
            {
                _materialtribe = Application.isPlaying ? tribeRenderer.material : tribeRenderer.sharedMaterial;
            }

            Vector2 softness = new Vector2(1000f, 1000f);

            if (soft.x > 0f)
            {
                softness.x = cr.z / soft.x;
            }

            if (soft.y > 0f)
            {
                softness.y = cr.w / soft.y;
            }

            if (index < ClipRange.Length)
            {
                // The centre is negated and every component is divided by 640; cr = (70, -20, 400,
                // 300) gives (-0.109375, 0.03125, 0.625, 0.46875).
                Vector4 range = new Vector4(-cr.x / 640, -(cr.y / 640), cr.z / 640, cr.w / 640);

                // With the example above, y is positive and w stays 0.46875; a negative y would
                // make w -0.46875.
                if (changeDivide)
                    range.w = range.w * ((range.y < 0) ? (-1) : (1));

                Vector4 args = new Vector4(transform.position.x, transform.position.y, Mathf.Sin(angle), Mathf.Cos(angle));

                _material.SetVector(ClipRange[index], range);
                _material.SetVector(ClipArgs[index], args);

                _materialtribe.SetVector(ClipRange[index], range);
                _materialtribe.SetVector(ClipArgs[index], args);
            }
        }
    }
}
