/*
 * Caches one Material per shader name, created on the first Get for that name and returned on
 * later calls. Dispose destroys every cached material and empties the cache, so a later Get builds
 * a fresh one.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing {
    public sealed class MaterialFactory : IDisposable {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory () {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get (string shaderName) {
            Material material;

            if (!m_Materials.TryGetValue (shaderName, out material)) {
                var shader = Shader.Find (shaderName);

                if (shader == null) {
                    // A missing shader throws and nothing is cached for that name.
                    throw new ArgumentException (string.Format ("Shader not found ({0})", shaderName));
                }

                // The name keeps the part after the last slash, so "Hidden/Blur" becomes "PostFX -
                // Blur"; without a slash the whole name is used. DontSave keeps the material out
                // of saved scenes.
                material = new Material (shader) {
                    name = string.Format ("PostFX - {0}", shaderName.Substring (shaderName.LastIndexOf ("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add (shaderName, material);
            }

            return material;
        }

        public void Dispose () {
            var enumerator = m_Materials.GetEnumerator ();

            while (enumerator.MoveNext ()) {
                var material = enumerator.Current.Value;
                GraphicsUtils.Destroy (material);
            }

            m_Materials.Clear ();
        }
    }
}
