/*
 * Keeps one NGUI panel per ViewLayerType, each set in the inspector, and swaps the content of a
 * layer. SetView clears the panel's children before adding a new instance of the prefab, so each
 * layer normally holds only the most recent view. getPanel is the single mapping from layer type
 * to panel, and both public methods use it.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace RENLELIA
{
    namespace System
    {
        namespace Scene
        {
            public class ViewRootManager : MonoBehaviour
            {
                [SerializeField]
                private UIPanel uiPanel;
                [SerializeField]
                private UIPanel guiPanel;
                [SerializeField]
                private UIPanel front3DPanel;
                [SerializeField]
                private UIPanel front2DPanel;
                [SerializeField]
                private UIPanel overFront3DPanel;
                [SerializeField]
                private UIPanel overFront2DPanel;
                [SerializeField]
                private UIPanel tutorial2DPanel;
                [SerializeField]
                private UIPanel systemPanel;
                [SerializeField]
                private UIPanel debugUIPanel;

                public void SetView(GameObject prefab, ViewLayerType type)
                {
                    // Unity defers Destroy until the end of the frame, so the old children still
                    // exist alongside the new one for the rest of this frame.
                    RemoveView(type);
                    UIPanel panel = this.getPanel( type );
                    NGUITools.AddChild(panel.gameObject, prefab);
                }

                public void RemoveView(ViewLayerType type)
                {
                    UIPanel panel = this.getPanel(type);
                    // Destroying while enumerating is allowed here because the actual destruction
                    // happens later, not while the children are being walked.
                    IEnumerable<Transform> children = panel.transform.Cast<Transform>();
                    foreach(Transform child in children)
                    {
                        Destroy(child.gameObject);
                    }
                }

                private UIPanel getPanel(ViewLayerType type)
                {
                    switch(type)
                    {
                        case ViewLayerType.UI:
                            return this.uiPanel;
                        case ViewLayerType.GUI:
                            return this.guiPanel;
                        case ViewLayerType.Front3D:
                            return this.front3DPanel;
                        case ViewLayerType.Front2D:
                            return this.front2DPanel;
                        case ViewLayerType.OverFront3D:
                            return this.overFront3DPanel;
                        case ViewLayerType.OverFront2D:
                            return this.overFront2DPanel;
                        case ViewLayerType.Tutorial2D:
                            return this.tutorial2DPanel;
                        case ViewLayerType.System:
                            return this.systemPanel;
                        case ViewLayerType.DebugUI:
                            return this.debugUIPanel;
                        // Any value not listed yields null, which SetView and RemoveView use
                        // without a check, so both need one of the listed layer types.
                        default:
                            return null;
                    }
                }
            }
        }
    }
}
