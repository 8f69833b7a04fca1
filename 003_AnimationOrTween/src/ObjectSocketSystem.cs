/*
 * Places objects on named attachment points of a model. Each lookup scans the sockets array for
 * the first entry whose name matches. A socket supplies an optional bone to parent under, plus a
 * local position, Euler rotation and scale. attachObject and InstantiateAndAttachObject parent the
 * object under that bone, or under this transform when the socket has no bone, and then apply the
 * socket's local pose; an unknown name leaves the object under this transform and logs an error.
 * getSocketPosition and getSocketRotation report a socket's world pose, and fall back to this
 * transform's pose with a warning.
 */
using UnityEngine;

public class ObjectSocketSystem : MonoBehaviour {
	public ObjectSocket[] sockets;
    	
	/// <summary>
	/// Scans in array order, so with duplicate names the first match wins. Returns null when
	/// nothing matches, and a null socketName throws because Equals is called on it.
	/// </summary>
	public ObjectSocket findSocket(string socketName)
	{
		for(int i = 0; i < sockets.Length; i++)
		{
			if (socketName.Equals(sockets[i].name))
				return sockets[i];
		}
		
		return null;
	}
	
    public void attachObject(string socketName, GameObject go)
    {
        ObjectSocket socket = findSocket(socketName);

        if(socket != null)
        {
            if(socket.bone)
            {
                go.transform.parent = socket.bone.transform;
            }
            else
            {
                go.transform.parent = transform;
            }
            
            // These are set after parenting, so the values are relative to the bone or to this
            // transform.
            go.transform.localPosition    = socket.position;
            go.transform.localEulerAngles = socket.rotation;
            go.transform.localScale       = socket.scale;
        }
        else
        {
            go.transform.parent = transform;
            DebugUtils.LogError("Trying attach object to non-existing socket: " + socketName.ToString() );
        }
    }

    public GameObject InstantiateAndAttachObject(GameObject prefab, string socketName)
    {
        GameObject result;
        ObjectSocket socket = findSocket(socketName);

        if (socket != null)
        {
            Transform bone = socket.bone ? socket.bone.transform : transform;

            // The spawn pose adds socket.position in world space without rotating it; the local
            // values set just after parenting decide where the object ends up.
            result = Instantiate(prefab, bone.position + socket.position, bone.rotation * Quaternion.Euler(socket.rotation)) as GameObject;
            result.transform.parent             = bone;
            result.transform.localPosition      = socket.position;
            result.transform.localEulerAngles   = socket.rotation;
            result.transform.localScale         = socket.scale;
        }
        else
        {
            // Without a socket, the prefab's own position and rotation are combined with this
            // transform's, and the object keeps that world pose when parented.
            result = Instantiate(prefab, transform.position + prefab.transform.position, transform.rotation * prefab.transform.rotation) as GameObject;
            result.transform.parent = transform;
            DebugUtils.LogError("Trying attach object to non-existing socket: " + socketName.ToString());
        }

        return result;
    }
	
	public Vector3 getSocketPosition(string socketName)
	{
		ObjectSocket socket = findSocket(socketName);
		
		if(null != socket)
		{
			if(socket.bone)
			{
				// The offset is added in world axes and is not rotated by the bone, so the result
				// can differ from where attachObject places a child. For example, a bone at
				// (0,1,0) turned 90° about Y with socket.position (1,0,0) gives (1,1,0) here, but
				// a child with that local position sits at (0,1,-1).
				return socket.bone.transform.position + socket.position;
			}
			else
			{
				return transform.position + socket.position;
			}
		}
		else
		{
			DebugUtils.LogWarning("Trying to get world position of non-existing socket: " + socketName.ToString() );
			return transform.position;
		}
	}
	
	public Quaternion getSocketRotation(string socketName)
	{
		ObjectSocket socket = findSocket(socketName);
		
		if(null != socket)
		{
			if(socket.bone)
			{
				return socket.bone.transform.rotation * Quaternion.Euler(socket.rotation);
			}
			else
			{
				return transform.rotation * Quaternion.Euler(socket.rotation);
			}
		}
		else
		{
			DebugUtils.LogWarning("Trying to get world rotation of non-existing socket: " + socketName.ToString() );
			return transform.rotation;
		}
	}

	public void detachObject(GameObject go)
	{
		// Moves the object to the scene root; Unity's parent setter keeps its world pose.
		go.transform.parent = null;
	}
}
