/*
 * Component whose Start runs BSonTest once when the object starts.
 */
using UnityEngine;
namespace WorldGeneration
{
    public class GenerateRegionTest : MonoBehaviour
    {
        void Start()
        {
            BSonTest();
        }

        void Update()
        {

        }

        void BSonTest()
        {
        }
    }
}
