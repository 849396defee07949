// Stand-in for the Live2D framework types that the project's Live2D/framework folder lacks (live2d.framework's
// IPlatformManager, L2DPhysics, L2DTargetPoint) and for the Live2D sample's LAppLive2DManager (the SDK is not on
// this machine).
using System.Linq;
using System.Reflection;
using live2d;

namespace live2d.framework
{
    public interface IPlatformManager
    {
    }

    // Physics data is art the stand-in does not read: nothing swings.
    public class L2DPhysics
    {
        public static L2DPhysics load(byte[] data) => new L2DPhysics();

        public void updateParam(ALive2DModel model) { }
    }

    // A point that follows the target set, a tenth of the way at each update.
    public class L2DTargetPoint
    {
        float x, y, targetX, targetY;

        public void Set(float x, float y)
        {
            targetX = x;
            targetY = y;
        }

        public void update()
        {
            x += (targetX - x) * 0.1f;
            y += (targetY - y) * 0.1f;
        }

        public float getX() => x;

        public float getY() => y;
    }
}

// The sample's model switcher: the models are the scene's behaviours that hold a Live2D model; a change hides the one
// shown and shows the next.
public class LAppLive2DManager
{
    public static LAppLive2DManager Instance { get; } = new LAppLive2DManager();

    public void ChangeModel()
    {
        var models = UnityEngine.Player.Objects.Where(g => g.Components.Any(c => c.GetType()
            .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => f.FieldType == typeof(Live2DModelUnity)))).ToList();
        if (models.Count == 0) return;
        int shown = models.FindIndex(g => g.activeSelf);
        if (shown >= 0) models[shown].SetActive(false);
        models[(shown + 1) % models.Count].SetActive(true);
    }
}
