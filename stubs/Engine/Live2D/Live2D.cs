// Stand-in for the Live2D SDK's live2d namespace (ALive2DModel, Live2DModelUnity, Live2DMotion, MotionQueueManager,
// EyeBlinkMotion, UtSystem; the SDK is not on this machine). A model keeps its parameters by name and draws
// nothing; motion data is art the stand-in does not read, so a motion holds no keys and ends at the next update.
using System.Collections.Generic;
using UnityEngine;

namespace live2d
{
    public abstract class ALive2DModel
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        // The model's canvas is 1280 units wide (the size the scripts' comments work with).
        public float getCanvasWidth() => 1280f;

        public float getParamFloat(string id) => parameters.TryGetValue(id, out var v) ? v : 0f;

        public void setParamFloat(string id, float value) => parameters[id] = value;

        public void update() { }
    }

    public class Live2DModelUnity : ALive2DModel
    {
        readonly Dictionary<int, Texture2D> textures = new Dictionary<int, Texture2D>();
        Matrix4x4 matrix;

        public static Live2DModelUnity loadModel(byte[] moc) => new Live2DModelUnity();

        public void setTexture(int index, Texture2D texture) => textures[index] = texture;

        public void setMatrix(Matrix4x4 m) => matrix = m;

        public void draw() { }
    }

    public class Live2DMotion
    {
        public static Live2DMotion loadMotion(byte[] data) => new Live2DMotion();
    }

    public class MotionQueueManager
    {
        readonly List<Live2DMotion> playing = new List<Live2DMotion>();

        public int startMotion(Live2DMotion motion, bool autoDelete)
        {
            playing.Add(motion);
            return playing.Count - 1;
        }

        public bool isFinished() => playing.Count == 0;

        // Applies the playing motions (they have no keys) and drops the ones that have ended: all of them.
        public bool updateParam(ALive2DModel model)
        {
            bool updated = playing.Count > 0;
            playing.Clear();
            return updated;
        }
    }

    public class EyeBlinkMotion
    {
        // The eyes stay open: the blink timing is motion data the stand-in does not hold.
        public void setParam(ALive2DModel model)
        {
            model.setParamFloat("PARAM_EYE_L_OPEN", 1f);
            model.setParamFloat("PARAM_EYE_R_OPEN", 1f);
        }
    }

    public static class UtSystem
    {
        // Milliseconds of the player's simulated time.
        public static long getUserTimeMSec() => (long)(Time.time * 1000);
    }
}
