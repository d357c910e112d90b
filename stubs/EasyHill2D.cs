// Stand-in for the EasyHill2D terrain tool (EasyHill2DNode, EasyHill2DManager): a hill segment is a cubic
// Bezier curve through the local points p1..p4; calculateMesh samples it into world vertices and, when the
// segment has an EdgeCollider2D, gives the collider the same curve.
using System.Collections.Generic;
using UnityEngine;

public class EasyHill2DNode : MonoBehaviour
{
	const int Samples = 11;

	public Vector3 p1;
	public Vector3 p2;
	public Vector3 p3;
	public Vector3 p4;
	// World positions of the curve, from p1 to p4.
	public Vector3[] groundVertices = new Vector3[0];
	public Vector3[] physicsVertices = new Vector3[0];
	public float segmentHeight;

	internal EasyHill2DNode prevNode;
	internal EasyHill2DNode nextNode;

	Vector3 PointAt(float t)
	{
		float u = 1 - t;
		return p1 * (u * u * u) + p2 * (3 * u * u * t) + p3 * (3 * u * t * t) + p4 * (t * t * t);
	}

	public void calculateMesh()
	{
		Vector2[] edge = new Vector2[Samples];
		groundVertices = new Vector3[Samples];
		physicsVertices = new Vector3[Samples];
		for (int i = 0; i < Samples; i++)
		{
			Vector3 local = PointAt(i / (float)(Samples - 1));
			edge[i] = local;
			groundVertices[i] = transform.TransformPoint(local);
			physicsVertices[i] = groundVertices[i];
		}
		EdgeCollider2D edgeCollider = GetComponent<EdgeCollider2D>();
		if (edgeCollider != null)
			edgeCollider.points = edge;
	}

	// Gives each child node (the decoration) this node's curve, in the child's own local space.
	public void SnapChildren()
	{
		foreach (Transform child in transform)
		{
			EasyHill2DNode node = child.GetComponent<EasyHill2DNode>();
			if (node == null)
				continue;
			node.p1 = child.InverseTransformPoint(transform.TransformPoint(p1));
			node.p2 = child.InverseTransformPoint(transform.TransformPoint(p2));
			node.p3 = child.InverseTransformPoint(transform.TransformPoint(p3));
			node.p4 = child.InverseTransformPoint(transform.TransformPoint(p4));
		}
	}

	public void SetPrevAndNext(EasyHill2DNode prev, EasyHill2DNode next)
	{
		prevNode = prev;
		nextNode = next;
		EasyHill2DManager.Instance().linked.Add(this);
	}
}

public class EasyHill2DManager
{
	static EasyHill2DManager instance;

	// Nodes that were given neighbours.
	internal readonly List<EasyHill2DNode> linked = new List<EasyHill2DNode>();

	public static EasyHill2DManager Instance()
	{
		if (instance == null)
			instance = new EasyHill2DManager();
		return instance;
	}

	// A copy of the segment (with its "EasyHill2DDeko" child) and its mesh, built at the segment's own position;
	// the caller moves it to the segment's right.
	public EasyHill2DNode createSegmentRight(EasyHill2DNode node)
	{
		GameObject copy = Object.Instantiate(node.gameObject, node.transform.position, node.transform.rotation) as GameObject;
		copy.name = node.gameObject.name;
		EasyHill2DNode segment = copy.GetComponent<EasyHill2DNode>();
		segment.calculateMesh();
		return segment;
	}

	// Drops the nodes' references to their neighbours, so a level holds no links to other objects when saved.
	public void CleanForSaving()
	{
		foreach (EasyHill2DNode node in linked)
		{
			if (node == null)
				continue;
			node.prevNode = null;
			node.nextNode = null;
		}
		linked.Clear();
	}
}
