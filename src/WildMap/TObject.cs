/*
 * Base for map objects. It creates a named UI object with a RectTransform under the given parent
 * at a local position, sized 100 by 100. It is placed first among its siblings, so content added
 * before it draws on top. Subclasses reach the object through m_MapObject.
 */
using UnityEngine;

namespace WildMap
{
    public class TObject  //TransformObject
    {
        protected GameObject m_MapObject;
        public string id;

        public TObject(string name, Vector2 position, Transform p_ParentTransform)
        {
            // id is the same name given to the GameObject.
            id = name;
            m_MapObject = new GameObject(name);
            m_MapObject.AddComponent<RectTransform>();
            CreateRectangle(position, p_ParentTransform);
        }

        public GameObject mapObject
        {
            get
            {
                return m_MapObject;
            }
        }

        private void CreateRectangle(Vector2 position, Transform p_ParentTransform)
        {
            RectTransform l_RectTransform = m_MapObject.GetComponent<RectTransform>();

            l_RectTransform.transform.SetParent(p_ParentTransform);
            l_RectTransform.transform.localPosition = position;
            l_RectTransform.localScale = Vector3.one;
            l_RectTransform.sizeDelta = new Vector2(100f, 100f);
            l_RectTransform.SetAsFirstSibling();
        }

        public void UpdateTransfrom(Vector2 localPosition, float localRotation)
        {
            mapObject.transform.localPosition = localPosition;
        }

        public void SetActive(bool value)
        {
            mapObject.SetActive(value);
        }
    }
}
