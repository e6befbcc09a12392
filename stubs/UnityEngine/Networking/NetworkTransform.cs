// Stand-in for UnityEngine.Networking.NetworkTransform: serializes position and rotation; no interpolation (there is no remote peer).
namespace UnityEngine.Networking
{
    public class NetworkTransform : NetworkBehaviour
    {
        CharacterController m_CharacterController;

        public CharacterController characterContoller => m_CharacterController ? m_CharacterController : (m_CharacterController = GetComponent<CharacterController>());

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState) writer.WritePackedUInt32(1);
            writer.Write(transform.position);
            writer.Write(transform.rotation);
            return true;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (!initialState && reader.ReadPackedUInt32() == 0) return;
            Vector3 position = reader.ReadVector3();
            Quaternion rotation = reader.ReadQuaternion();
            if (isServer || hasAuthority) return;
            transform.position = position;
            transform.rotation = rotation;
        }
    }
}
