// Stand-in for UnityEngine.SpriteRenderer (Unity engine): plain sprite state, nothing is drawn.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        public Color color = new Color(1f, 1f, 1f, 1f);
    }
}
