/*
 * Loads a Live2D model, its textures, optional physics and motion files from assets, then drives
 * the model each frame and draws it. Because the component runs in edit mode, Update only
 * refreshes the matrix and the model outside play mode. In play mode it runs the motion queue,
 * breathing, mouse following, eye blinking and physics in turn, each writing model parameters
 * before update() applies them. Load runs from Start, or from OnRenderObject when no model exists
 * yet. Playanim queues a named or indexed general motion and clears the idle flag, which is set
 * again once the queue finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using live2d;
using live2d.framework;

namespace Dordaria.Live2D
{
    [ExecuteInEditMode]
    public class General_Model : MonoBehaviour
    {
        private Live2DModelUnity live2DModel;
        private MotionQueueManager motionMgr;
        private L2DPhysics physics;
        private Matrix4x4 live2DCanvasPos;

        public TextAsset mocFile;
        public TextAsset physicsFile;

        public Texture2D[] textureFiles;

        public bool followMouse;
        [Tooltip("Mouse click will stop the current motion")]
        public bool mouseClickInterruptMotion;
        public bool breath;

        [Tooltip("Play a random idle motion when no motion in the queue")]
        public bool playIdleMotion;

        [Tooltip("Idle motions")]
        public List<TextAsset> idleMotionFile;

        [Tooltip("General motions")]
        public List<TextAsset> motionFile;

        public bool eye_blink;

        /// <summary>
        /// Motions are keyed by their asset name, and motionName keeps the same names in load order
        /// so that Playanim(int) can index them.
        /// </summary>
        Dictionary<String, Live2DMotion> motion = new Dictionary<string, Live2DMotion>();
        List<Live2DMotion> idleMotion = new List<Live2DMotion>();
        EyeBlinkMotion eyeBlink = new EyeBlinkMotion();
        L2DTargetPoint dragMgr = new L2DTargetPoint();
        List<string> motionName = new List<string>();

        /// <summary>
        /// Set when the motion queue has finished and cleared when Playanim starts a motion; mouse
        /// following runs only while it is set, unless mouseClickInterruptMotion is on.
        /// </summary>
        bool idle = true;

        void Start()
        {
            //Load the model
            Load();
        }

        void Load()
        {
            live2DModel = Live2DModelUnity.loadModel(mocFile.bytes);
            for (int i = 0; i < textureFiles.Length; i++)
            {
                live2DModel.setTexture(i, textureFiles[i]);
            }
            float modelWidth = live2DModel.getCanvasWidth();
            // Orthographic projection over a square that is the canvas width on both axes, with y
            // running from the width at the bottom to 0 at the top.
            live2DCanvasPos = Matrix4x4.Ortho(0, modelWidth, modelWidth, 0, -50.0f, 50.0f);

            if (physicsFile != null)
            {
                physics = L2DPhysics.load(physicsFile.bytes);
            }

            motionMgr = new MotionQueueManager();
            for (int i = 0; i < motionFile.Count; i++)
            {
                motion.Add(motionFile[i].name, Live2DMotion.loadMotion(motionFile[i].bytes));
                motionName.Add(motionFile[i].name);
            }

            foreach (var item in idleMotionFile)
            {
                idleMotion.Add(Live2DMotion.loadMotion(item.bytes));
            }
        }

        void Update()
        {
            if (live2DModel == null)
            {
                return;
            }
            // Combining the GameObject's transform with the canvas projection makes the model
            // move, scale and rotate with that object.
            live2DModel.setMatrix(transform.localToWorldMatrix * live2DCanvasPos);

            if (!Application.isPlaying)
            {
                live2DModel.update();
                return;
            }

            //Motion
            if (motionMgr.isFinished())
            {
                idle = true;

                if (playIdleMotion)
                {
                    // Random.Range with int arguments excludes the upper bound, so any index from
                    // 0 to Count-1 can be chosen.
                    motionMgr.startMotion(idleMotion[UnityEngine.Random.Range(0, idleMotion.Count)], false);
                }
            }
            motionMgr.updateParam(live2DModel);

            //Breath
            if (breath) Breath();

            if (followMouse)        //Mouse position influence the direction of model
            {
                if (idle || mouseClickInterruptMotion)
                {
                    MouseFollow();
                }
            }

            if (eye_blink)      //Random blink
            {
                eyeBlink.setParam(live2DModel);
            }

            if (physics != null)        //Physics engine
            {
                physics.updateParam(live2DModel);
            }

            live2DModel.update();
        }

        void Breath()
        {
            // Dividing by 1000 gives seconds, and sin(t/3) then has a 3 s period, so the parameter
            // swings between 0 and 1; at 0.75 s, t/3 is π/2 and the value is 1.
            double time_msec = UtSystem.getUserTimeMSec() / 1000.0;
            double t = (time_msec) * 2 * Math.PI;
            live2DModel.setParamFloat("PARAM_BREATH",
                    (float)(0.5 + 0.5 * System.Math.Sin(t / 3.0)));
        }

        void MouseFollow()
        {
            Vector3 mousePos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
            }
            else if (Input.GetMouseButton(0))
            {
                // While the button is held, maps the pointer to -1..1 on each axis; for example,
                // an x at half the screen width gives 0.
                dragMgr.Set(mousePos.x / Screen.width * 2.0f - 1.0f, mousePos.y / Screen.height * 2.0f - 1.0f);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Releasing the button sets the target back to the centre.
                dragMgr.Set(0.0f, 0.0f);
            }
            dragMgr.update();
            // Each parameter is averaged with its target, so it moves halfway per frame; with
            // ANGLE_X at 10 and a drag x of 1, the target is 30 and the result is 20.
            live2DModel.setParamFloat("PARAM_ANGLE_X", Norme(live2DModel.getParamFloat("PARAM_ANGLE_X"), dragMgr.getX() * 30));

            live2DModel.setParamFloat("PARAM_ANGLE_Y", Norme(live2DModel.getParamFloat("PARAM_ANGLE_Y"), dragMgr.getY() * 30));
            live2DModel.setParamFloat("PARAM_ANGLE_Z", Norme(live2DModel.getParamFloat("PARAM_ANGLE_Z"), (-dragMgr.getX() * dragMgr.getY()) * 30));
            live2DModel.setParamFloat("PARAM_BODY_ANGLE_X", Norme(live2DModel.getParamFloat("PARAM_BODY_ANGLE_X"), dragMgr.getX() * 10));
            live2DModel.setParamFloat("PARAM_BODY_ANGLE_Z", Norme(live2DModel.getParamFloat("PARAM_BODY_ANGLE_Z"), (-dragMgr.getX() * dragMgr.getY()) * 10));

            live2DModel.setParamFloat("PARAM_EYE_BALL_X", Norme(live2DModel.getParamFloat("PARAM_EYE_BALL_X"), dragMgr.getX()));
            live2DModel.setParamFloat("PARAM_EYE_BALL_Y", Norme(live2DModel.getParamFloat("PARAM_EYE_BALL_Y"), dragMgr.getY()));
        }

        /// <summary>
        /// Returns the arithmetic mean of all arguments.
        /// </summary>
        public float Norme(params float[] t)
        {
            float tmp = 0;
            foreach (float item in t)

                tmp += (float)item;
            return (tmp / (float)t.Length);
        }

        public void Playanim(int n)
        {
            Playanim(motionName[n]);
        }

        public void Playanim(string s)
        {
            idle = false;
            motionMgr.startMotion(motion[s], false);
        }

        [ContextMenu("PlayRandom")]
        public void PlayRandom()
        {
            Playanim(motionName[UnityEngine.Random.Range(0, motion.Count)]);
        }

        void OnRenderObject()
        {
            if (live2DModel == null)
            {
                // Loads on demand when rendering reaches a component that has no model yet.
                Load();
            }
            live2DModel.draw();
        }

    }
}
