/*
 * Stacks the child cone primitives into one cone split into bands by value, like a stacked chart.
 * In edit mode, LateUpdate first re-syncs Elements with the children; it then runs UpdateChart.
 * UpdateChart gives each element a share of the height proportional to its Value and places it at
 * the running total. It sets each element's radii by interpolating between BottomRadius and
 * TopRadius at the element's start and end fractions. The chart switches every primitive to manual
 * update and calls Apply itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ExtendedPrimitives
{
    [ExecuteInEditMode]
    public class ConeChart : MonoBehaviour
    {
        public bool ConstantHeight = false;
        public float TopRadius = 1;
        public float BottomRadius = 2;
        public float Height = 3;

        [System.Serializable]
        public class Element
        {
            [HideInInspector]
            public string Name;
            public ConePrimitive Primitive;
            [HideInInspector]
            public float pValue = 1, OriginY,
                NormalizedTopRadius, NormalizedBottomRadius;
            public float Value = 1f;
            public Element(ConePrimitive e)
            {
                Primitive = e;
                Name = Primitive.name;
            }
        }
        public List<Element> Elements = new List<Element>();

        private void OnEnable()
        {
            InitChart();
        }

        private void InitChart()
        {
            ConePrimitive[] cpCh = GetComponentsInChildren<ConePrimitive>();

            // Trims or grows the list to match the child count, pairing new elements with children
            // by index.
            while (Elements.Count > cpCh.Length)
                Elements.RemoveAt(Elements.Count - 1);
            for (int i = Elements.Count; i < cpCh.Length; i++)
            {
                Elements.Add(new Element(cpCh[i]));
            }
            for (int i = 0; i < Elements.Count; i++)
            {
                if (Elements[i].Primitive == null)
                {
                    Elements[i].Primitive = cpCh[i];
                }
                Elements[i].Name = Elements[i].Primitive.name;
            }
            
            // For each element, removes the other entries that point at the same primitive, so
            // each child is driven by one entry.
            for (int i = 0; i < Elements.Count; i++)
            {
                for (int j = 1; j < Elements.Count; j++)
                {
                    Element elem1 = Elements[(i + j) % Count];
                    if (elem1.Primitive == Elements[i].Primitive)
                        Elements.Remove(elem1);
                }
            }
        }


        public void LateUpdate()
        {
            // In the editor, children can be added or removed at any time, so the list is
            // re-synced before every update.
            if (!Application.isPlaying)
            {
                InitChart();
            }
            
            UpdateChart();
        }

        public void UpdateChart()
        {
            if (Elements == null || Elements.Count == 0)
                return;

            TopRadius = Mathf.Abs(TopRadius);
            BottomRadius = Mathf.Abs(BottomRadius);
            Height = Mathf.Abs(Height);
            for (int i = 0; i < Elements.Count; i++)
            {
                Elements[i].Primitive.UpdateMode = UpdateModeEnum.Manually;
                // Negative values become positive, so no band gets a negative height.
                Elements[i].Value = Mathf.Abs(Elements[i].Value);
            }
            float summAbsValueous = 0;
            for (int j = 0; j < Elements.Count; j++)
            {
                Elements[j].OriginY = summAbsValueous;
                summAbsValueous += Elements[j].Value;
            }
            // An all-zero total is replaced by 1 to avoid dividing by zero; every band then has
            // zero height.
            if (summAbsValueous == 0)
                summAbsValueous = 1;
            // Example: Values 1 and 3 give a total of 4, so the first element spans fractions 0 to
            // 0.25 and the second 0.25 to 1. With BottomRadius 2 and TopRadius 1, their radii run
            // 2 to 1.75 and 1.75 to 1.
            for (int j = 0; j < Elements.Count; j++)
            {
                Elements[j].NormalizedBottomRadius = Elements[j].OriginY / summAbsValueous;
                Elements[j].NormalizedTopRadius = Elements[j].NormalizedBottomRadius + Elements[j].Value / summAbsValueous;
            }
            // With ConstantHeight, the bands are scaled so that together they measure Height; for
            // example, Height 3 over a total of 4 gives 0.75 per unit. Otherwise each band is as
            // tall as its Value.
            float nH = ConstantHeight? 1f/summAbsValueous * Height :1f ;

            for (int j = 0; j < Elements.Count; j++)
            {
                Elements[j].Primitive.Height = Elements[j].Value*nH;
                float originY = Elements[j].OriginY * nH;
                Elements[j].Primitive.BottomRadius = Mathf.LerpUnclamped(BottomRadius, TopRadius, 
                    Elements[j].NormalizedBottomRadius);
                Elements[j].Primitive.TopRadius = Mathf.LerpUnclamped(BottomRadius, TopRadius, 
                    Elements[j].NormalizedTopRadius);

                Elements[j].Primitive.transform.localPosition = new Vector3(0, originY, 0);
                Elements[j].Primitive.Apply();
            }
        }

        /// <summary>
        /// Sums the raw Values, which may still be negative if UpdateChart has not run since they
        /// were set.
        /// </summary>
        public float GetSummValues()
        {
            float res = 0;
            for (int i = 0; i < Elements.Count; i++)
                res += Elements[i].Value;
            return res;
        }

        public int Count
        {
            get
            {
                return Elements.Count;
            }
        }
    }
}
