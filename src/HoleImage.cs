/*
 * An Image that, when nested under active Hole components, draws with a stencil test that skips
 * the area the holes marked. This cuts a hole through the image instead of clipping it to the
 * mask. GetModifiedMaterial works out the nesting depth whenever the stencil needs recalculating.
 * It then swaps in a matching stencil material obtained from StencilMaterial.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class HoleImage : Image {
    public override Material GetModifiedMaterial(Material baseMaterial) {
        var toUse = baseMaterial;

        if (m_ShouldRecalculateStencil) {
            var rootCanvas = MaskUtilities.FindRootSortOverrideCanvas(transform);
            // The depth is cached in m_StencilValue until the flag is set again. Images that are
            // not maskable get 0, which keeps the base material.
            m_StencilValue = maskable ? GetStencilDepth(transform, rootCanvas) : 0;
            m_ShouldRecalculateStencil = false;
        }

        // if we have a enabled Mask component then it will
        // generate the mask material. This is an optimization
        // it adds some coupling between components though :(
        Hole maskComponent = GetComponent<Hole>();
        if (m_StencilValue > 0) {
            // Add hole using compare not equal rather than overwrite mask
            if (maskComponent == null || !maskComponent.IsActive()) {
                // The reference and read mask are both (1 << depth) - 1; for example, depth 2
                // gives 3. NotEqual draws only where the stencil differs, the reverse of a normal
                // mask. The previous material is released from StencilMaterial before the new one
                // replaces it.
                var maskMat = StencilMaterial.Add(toUse, (1 << m_StencilValue) - 1, StencilOp.Keep, CompareFunction.NotEqual, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
                StencilMaterial.Remove(m_MaskMaterial);
                m_MaskMaterial = maskMat;
                toUse = m_MaskMaterial;
            }
        }
        return toUse;
    }

    /// <summary>
    /// Counts the ancestors, from the parent up to and including stopAfter, that carry an enabled
    /// Hole whose graphic is active. Each ancestor adds at most one, and the result is 0 when
    /// transform is stopAfter itself.
    /// </summary>
    public static int GetStencilDepth(Transform transform, Transform stopAfter) {
        var depth = 0;
        if (transform == stopAfter) {
            return depth;
        }

        var t = transform.parent;

        var components = new List<Hole>();
        while (t != null) {

            // GetComponents refills the reused list on each step, replacing its previous contents.
            t.GetComponents<Hole>(components);
            for (var i = 0; i < components.Count; i++) {
                if (components[i] != null && components[i].MaskEnabled() && components[i].graphic.IsActive()) {
                    depth++;
                    break;
                }
            }

            if (t == stopAfter) {
                break;
            }
            t = t.parent;
        }
        return depth;
    }

}
