/*
 * A UI Graphic that clears its mesh right after the base fills it, so it draws nothing but can
 * still act as a raycast target for input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Sprites;

namespace UnityEngine.UI
{
    public class GraphicCast : Graphic
    {
        public GraphicCast()
        {
          
        }

        /// <summary>
        ///   <para>Update the UI renderer mesh.</para>
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper v)
        {
            base.OnPopulateMesh(v);

            v.Clear();
        }

    }
}
