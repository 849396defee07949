// Stand-in for the Live2D framework types that the project's Live2D/framework folder lacks (live2d.framework's
// IPlatformManager, L2DPhysics, L2DTargetPoint) and for the Live2D sample's LAppLive2DManager (the SDK is not on
// this machine).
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

// The sample's model switcher: the sample's model list is not here, so a change keeps the model shown.
public class LAppLive2DManager
{
    public static LAppLive2DManager Instance { get; } = new LAppLive2DManager();

    public void ChangeModel() { }
}
