/*
 * Holds a float, a Vector4 and a Color coefficient as Unity-serialized fields, each exposed
 * through a property whose setter clamps every component to zero or above.
 */
using System;
using UnityEngine;

namespace ELVIVEX.SuperLevelOptimizer
{
    [Serializable]
    public class CoefficientTable
    {
        /// <summary>
        /// Defaults of 0.1 apply to a table made with the parameterless constructor; values Unity
        /// writes straight into these fields on deserialization skip the setters' clamping.
        /// </summary>
        [SerializeField]
        float _floatValue = 0.1f;
        [SerializeField]
        Vector4 _vectorValue = new Vector4(0.1f, 0.1f, 0.1f, 0.1f);  
        [SerializeField]
        Color _colorValue = new Color(0.1f, 0.1f, 0.1f, 0.1f); 

        public CoefficientTable() { }

        public CoefficientTable(float floatValue, Vector4 vectorValue, Color colorValue)
        {
            // Assigning through the properties rather than the fields runs the clamping on
            // constructor arguments too.
            this.floatValue = floatValue;
            this.vectorValue = vectorValue;
            this.colorValue = colorValue;
        }

        /// <summary>
        /// Greater or equal to zero float coefficient value
        /// </summary>
        public float floatValue
        {
            get { return _floatValue; }

            set
            {
                _floatValue = Mathf.Max(value, 0);
            }
        }

        /// <summary>
        /// Greater or equal to zero vector4 coefficient value
        /// </summary>
        public Vector4 vectorValue
        {
            get { return _vectorValue; }
            set
            {
                // Each component is clamped separately, e.g. (-1, 2, 0, -0.5) becomes (0, 2, 0,
                // 0).
                _vectorValue.x = Mathf.Max(0, value.x);
                _vectorValue.y = Mathf.Max(0, value.y);
                _vectorValue.z = Mathf.Max(0, value.z);
                _vectorValue.w = Mathf.Max(0, value.w);
            }
        }

        /// <summary>
        /// Color coefficient
        /// </summary>
        public Color colorValue
        {
            get { return _colorValue; }
            set
            {
                // Alpha is clamped like the colour channels, and values above 1 are kept.
                _colorValue.r = Mathf.Max(0, value.r);
                _colorValue.g = Mathf.Max(0, value.g);
                _colorValue.b = Mathf.Max(0, value.b);
                _colorValue.a = Mathf.Max(0, value.a);
            }
        }
    }
}
