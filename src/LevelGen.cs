using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using Random = UnityEngine.Random;

/// <summary>
/// Builds a hill level from a random sum of sine waves and keeps the wave and node list in static
/// fields, so only one generated level exists at a time.
/// </summary>
public class LevelGen : MonoBehaviour
{
	public static bool cleared = true;
	public static int levelToGenerate;
	public static float heightOfWholeLevel = 5;
	public static string segmentName = "EasyHill2DSegment";
	public static int coinsProbability = 50;
	public static string autoTestInfoStr = "Level, PercentCompleted, TotalAirTime, Intensity, AvgTime \n";
	public static string fileMainPath = "Worlds/Gen/";
	public static int waveComplexity = 4;
	public static float height = 5;
	public static float scale = 0.1f;
	public static float frequencyMin = 1;
	public static float frequencyMax = 10;
	public static int numSegments = 10;
	public static float lenOfSegment = 10;
	public static string levelNamePrefix = "Gen";
	
	public static string message;//for writing out information if an error has occured

	public static GameObject obj;

	//following variables are used for for calculating hill heights:
	public static List<EasyHill2DNode> hillNodes;//a list of a level's hillnodes
	public static float lastX;//the end x point of the level
	public static float[] f;//an array of the frequencies of the level
	public static float[] amplitude; //an array of the amplitudes of the level
	public static float[] offsets;//an array of the phase offset of the level
	
	
	/// <summary>
	/// This function calls several other functions to clear the scene, randomize wave functions, and generate a level.
	/// This function should be called immediately follwoing a button press. 
	/// </summary>
	public static void Generate(){
		// Order matters: Clear nulls f, SetWave then fills f, amplitude and offsets, and
		// GenerateLevel samples them through GetHeightFromWaveAt.
		Clear();
		SetWave();
		obj = GenerateLevel(levelToGenerate);
		cleared = false;
	}

	/// <summary>
	/// This function clears the scene of all generated objects. This function should be called prior to any "Generate()" calls.
	/// </summary>
	public static void Clear(){
		if (obj != null) {
			//clear the parent GameObject
			DestroyImmediate(obj);
			obj = null;
		}
		// A null f is the "no wave set" flag that GetEquationStr and OnDrawGizmos check.
		f = null;//Wave Function has been cleared
		hillNodes = null;//the destroyed level's nodes go with it
		cleared = true;// No Level has been generated
		message = null;
	}

	
	/// <summary>
	/// This function is where the saving procees is divided.
	/// It calls several helper functions, and saves to the assets path. This should NEVER be run on android.
	/// Remeber ot refresh editor after saving ot see saved assets in unity.
	/// </summary>
	public static bool Save(){
		//other user can modify this program to change the save location to browse the project more easily
		string filePath = "Assets/Resources/"+fileMainPath+levelNamePrefix;
		string filePath2 = "Assets/Resources/"+fileMainPath+levelNamePrefix+"/Path";
		Directory.CreateDirectory (filePath);//create the directory at that path
		//we can create multiple directories at once
		Directory.CreateDirectory (filePath2);//create the directory at that path
		
		//name of the prefab for which this function will save
		string fileName = filePath+"/"+ "Level"+levelToGenerate+".prefab";
		
		//remove an existing copy of the prefab that we are about to save
		if (File.Exists (fileName)){
			File.Delete(fileName);
			Debug.Log(fileName+"already exists. Deleting it to save new file.");
		}
		
		// The level is cleaned through the manager before it is saved.
		EasyHill2DManager.Instance().CleanForSaving();
		UnityEditor.PrefabUtility.CreatePrefab(fileName, obj);
		message = "Created GenLevel" + levelToGenerate ;
		return true;
	}
	
	/// <summary>
	/// This function loops through the hillnodes (which have what the level geometry looks like data)
	/// Then the geometric data that is attributed to the hillnodes and their deco children is used to generate Mesh.  
	/// </summary>
	public static void ReCalc(){
		
		if (hillNodes == null) {
			return;
		}
		
		foreach(EasyHill2DNode child in hillNodes){
			// Each node's mesh is rebuilt and its children snapped before its deko child's mesh is
			// rebuilt.
			child.calculateMesh();//this function is in EasyHill2DNode
			child.SnapChildren();
			
			GameObject deko = child.transform.FindChild("EasyHill2DDeko").GetComponent<EasyHill2DNode>().gameObject;
			deko.GetComponent<EasyHill2DNode>().calculateMesh();
		}
		
	}
	
	
	/// <summary>
	/// Given a Hillnode that is not deco, find the child of this hillnode that is deco, and return a EasayHill2DNode of it.
	/// </summary>
	private static EasyHill2DNode GetDeko(EasyHill2DNode hillNode){
		// A null node gives a null deko.
		if (hillNode == null) {
			return null; 
		}
		GameObject deko = hillNode.transform.FindChild("EasyHill2DDeko").GetComponent<EasyHill2DNode>().gameObject;
		return deko.GetComponent<EasyHill2DNode>();
	}
	
	
	/// <summary>
	/// This function sets how the generated level will look. It does this by calling GetHeightFromWaveAt(some x value)
	/// The x values are increasing, and the height is gotten by using the randomized wave function from SetWave()
	/// Each hillnode gets a set of p1, p2, p3 and p4 points, which describes the geometry of the hillnode and its child
	/// which are the decorations. 
	/// </summary>
	public static void SetWavePoints(EasyHill2DNode hillNode, bool onlyFirst = false){
		float[] x = new float[4];
		x[0] = 0;
		// Points sit at thirds of the segment; with lenOfSegment 10 they are at x 0, 3.333, 6.666
		// and 10. Points are local, but the wave is sampled at world x (local x plus node
		// position).
		x[1] = 0.3333f * lenOfSegment;
		x[2] = 0.6666f * lenOfSegment;
		x[3] = lenOfSegment;
		
		hillNode.p1 = new Vector3(x[0], GetHeightFromWaveAt ( x[0] + hillNode.transform.position.x ), 0);
		// Overwritten on every call, so lastX ends up as the world start x of the last segment
		// passed here.
		lastX = hillNode.p1.x + hillNode.transform.position.x;
		hillNode.p2 = new Vector3(x[1], GetHeightFromWaveAt ( x[1] + hillNode.transform.position.x ), 0);
		hillNode.p3 = new Vector3(x[2], GetHeightFromWaveAt ( x[2] + hillNode.transform.position.x ), 0);
		hillNode.p4 = new Vector3(x[3], GetHeightFromWaveAt ( x[3] + hillNode.transform.position.x ), 0);
	}
	
	/// <summary>
	/// This function walks along the level and decides where clusters of pickups would go.
	/// </summary>
	public static void PickupGen(){
		GameObject coinHolder = obj.transform.FindChild ("CoinHolder").gameObject;
		
		// Scanning starts at the fourth node, so the first three segments never get pickups; this
		// needs at least four nodes.
		float x = hillNodes[3].physicsVertices[0].x;
		float newXStep = 3;
		
		int coinStreak = 0;
		
		//Generate the 'bones' of the level first, in the variable verts
		List<Vector2> verts = new List<Vector2>();
		while(x < lastX) {
			x+=newXStep;
			
			Vector3 p2 = new Vector3(x, GetHeightFromTerrainAt(x), 0 );
			
			verts.Add(new Vector2(p2.x,p2.y));
		}
		
		//'Force' the higher points into the front of the list
		verts.Sort(delegate(Vector2 a, Vector2 b) {return b.y.CompareTo(a.y);});
		// Keeps at most one candidate per node.
		if(verts.Count > hillNodes.Count){
			verts.RemoveRange(hillNodes.Count, verts.Count-hillNodes.Count);
		}
		
		//'Remove' the closer verts in the list which were already chosen  
		bool removing = true;
		List<Vector2> closePositions = new List<Vector2>();
		float removeCloseMargin = 30;
		
		while(removing) {
			if(verts.Count > 0){
				//Sort by height
				verts.Sort(delegate(Vector2 a, Vector2 b) {return b.y.CompareTo(a.y);});
				
				//Take the highest one to keep
				Vector2 keep = new Vector2(verts[0].x, verts[0].y);
				
				//Remove the positions close to the kept one
				for(int i=0; i<verts.Count; i++){
					// The kept point is itself within the margin, so every pass removes at least
					// one point and the outer loop ends once the list is empty.
					if(Mathf.Abs(verts[i].x - keep.x) < removeCloseMargin){
						verts.RemoveAt(i);
						// Removal shifts the indices, so the scan restarts from index 0.
						i=-1;
					}
				}
				
				//Pick points slightly in the sky to remove, to avoid collision collider
				int lengthLoop = 5;
				// Steps back one unit at a time, up to five times, until the terrain rises toward
				// keep.
				for(int i=lengthLoop; i>0; i--){
					
					Vector2 backwardPoint = new Vector2( keep.x - 1 , GetHeightFromTerrainAt(keep.x-1) );
					Vector2 backDir = keep - backwardPoint;
					
					if(backDir.y > 0){
						//Normalize
						backDir.Normalize();
						
						Vector2 newPos = keep + (backDir * (height/lengthLoop)*2);
						break;
					}else{
						keep = backwardPoint;
					}
					
				}
				
			}else{
				//The last one was removed
				removing=false;
			}
		}
		
		// Second walk over the same x range.
		x = hillNodes[3].physicsVertices[0].x;
		coinStreak = 0;
		while(x < lastX) {
			x+=newXStep;
			bool avoid=false;
			
			Vector3 p2 = new Vector3(x, GetHeightFromTerrainAt(x), 0 );
			
			Vector2 p = new Vector2( x , GetHeightFromTerrainAt(x) );
			
			//Avoid the removed positions
			foreach(Vector2 v in closePositions){
				if(Mathf.Abs(p.x- v.x) < removeCloseMargin/3){ 
					avoid=true;
					break;
				}
			}
			if(avoid){continue;}
			
			//Let there be space between powerups
			if(coinStreak > 0){ coinStreak--; continue; }
			
			//Decide on a cluster of powerups
			int randNum = Random.Range(0, 100);
			// Random.Range(0, 100) gives 0 to 99, so coinsProbability is a percentage: 50 means a
			// 50% chance.
			if (randNum < coinsProbability) {
				// The integer maximum is exclusive, so the size is 3 to 7.
				coinStreak = Random.Range (3, 8);//Pick a cluster of powerups of size ( 3-7 )
			}
			
		}
		
	}
		
	public static GameObject GenerateLevel(int levelID){
		
		hillNodes = new List<EasyHill2DNode>();
		
		GameObject baseHold = UnityEngine.Object.Instantiate (Resources.Load ("PfLevelGenBaseA"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;

		baseHold.name = "Level" + (levelID);
		
		// The first segment is raised by heightOfWholeLevel, and later segments are placed
		// relative to it.
		GameObject segmentTemp = UnityEngine.Object.Instantiate (Resources.Load (segmentName), new Vector3 (0, heightOfWholeLevel, 0), Quaternion.identity) as GameObject;
		// The name is reset, which drops the "(Clone)" suffix.
		segmentTemp.name = "EasyHill2DSegment";
		segmentTemp.transform.parent = baseHold.transform;
		
		//hillnode holds onto used segments, segment only lives in temp var hillnode
		EasyHill2DNode hillnode = segmentTemp.GetComponent<EasyHill2DNode>();
		//calculate new wave for this segment
		SetWavePoints(hillnode);
		
		// The first segment slopes down 0.5 per point: with p1.y 2, the next points are 1.5, 1.0
		// and 0.5.
		hillnode.p2.y = hillnode.p1.y - 0.5f; 
		hillnode.p3.y = hillnode.p2.y - 0.5f; 
		hillnode.p4.y = hillnode.p3.y - 0.5f; 
		
		hillNodes.Add(hillnode);
	
		EasyHill2DNode preNode = hillnode;
		hillnode = EasyHill2DManager.Instance().createSegmentRight(hillnode);
		hillnode.transform.parent = baseHold.transform;
		hillnode.transform.position = hillnode.transform.position + new Vector3(lenOfSegment, 0, 0);
		
		//calculate new wave for this segment
		SetWavePoints(hillnode);
		
		// Starts at the first segment's end height so the seam is continuous; p4 keeps its wave
		// value.
		hillnode.p1.y = preNode.p4.y;
	
		hillnode.p2.y = hillnode.p1.y - 0.5f; 
		hillnode.p3.y = hillnode.p2.y - 0.5f; 
		
		// The loop below adds this segment, with the first segment as its previous neighbour.
		EasyHill2DNode pre2Node = preNode;
		for(int i=0; i<numSegments; i++){
			//make new segment
			EasyHill2DNode nextNode = EasyHill2DManager.Instance().createSegmentRight(hillnode);
			
			//set next segment as child of base
			nextNode.transform.parent = baseHold.transform;
			// Each segment is placed one lenOfSegment to the right of the previous one.
			nextNode.transform.position = hillnode.transform.position + new Vector3(lenOfSegment, 0, 0);
			
			//calculate new wave for this segment
			SetWavePoints(nextNode);
			
			//set previous and next nodes, so each heightnode knows the other end points
			hillnode.SetPrevAndNext(pre2Node, nextNode);
			if(hillnode != null){
				EasyHill2DNode hillnodeDeko = GetDeko(hillnode);
				
				hillnodeDeko.SetPrevAndNext(GetDeko(pre2Node), GetDeko(nextNode));
			}
			
			hillnode.calculateMesh();//this function is in EasyHill2DNode
			hillNodes.Add(hillnode);
			
			//set it for the next loop
			pre2Node = hillnode;
			//shift pointer
			hillnode = nextNode;
		}
		
		//add last node
		hillNodes.Add(hillnode);
		
		int endLoopAmount = 4;
		
		for(int i=0; i<endLoopAmount; i++){
			//make new segment
			EasyHill2DNode nextNode = EasyHill2DManager.Instance().createSegmentRight(hillnode);
			
			//set next segment as child of base
			nextNode.transform.parent = baseHold.transform;
			nextNode.transform.position = hillnode.transform.position + new Vector3(lenOfSegment, 0, 0);
	
			//Keep the end segments flat at the height of the previous segment's end
			nextNode.p1.y = nextNode.p2.y = nextNode.p3.y = nextNode.p4.y = hillnode.p4.y;
			nextNode.p1.x = 0;
			
			hillNodes.Add(nextNode);
			
			//set it for the next loop
			hillnode = nextNode;
		}
		
		Transform endCollider = baseHold.transform.FindChild("EndCollider");
		// The end collider sits 5 units above the start of the last segment.
		endCollider.position = hillnode.physicsVertices[0] + new Vector3(0, 5, 0);
		
		return baseHold;
	}
	
	/// <summary>
	/// From the wave function paramters, return a string which describes a sin wave equation
	/// </summary>
	public static string GetEquationStr(){
		if (f == null) {
			return " Not Set ";
		}
		
		string result = "plot = \n";
		for (int i = 0; i < waveComplexity; i++) {
			// Prints the same terms that GetHeightFromWaveAt sums.
			result += amplitude [i] + " sin(" + f [i] + "(" + scale + "*x + " + offsets[i] + "))\n";
		}
		return result;
	}

	/// <summary>
	/// For use of the editor UpdatePanel
	/// Called immediately after pressing View Equation
	/// Instatiates parameters of the y(x) equation. 
	/// </summary>
	public static void SetWave() {
		f = new float[waveComplexity];
		amplitude = new float[waveComplexity];
		offsets = new float[waveComplexity];
		for (int i = 0; i < waveComplexity; i++) {
			f[i] = Random.Range(frequencyMin, frequencyMax);
			// Dividing by f gives faster waves smaller amplitudes: with height 5 and f 2 the range
			// is ±2.5. With the defaults, |y| stays at or below 4 * 5 / 1 = 20.
			amplitude[i] = Random.Range(-height / f[i], height / f[i]);
			// A phase of 0 to 2π covers one full period.
			offsets[i] = Random.Range(0, Mathf.PI*2);
		}
	}
	
	/// <summary>
	/// Used for terrain height generation. 
	/// This function takes a global x value of the project unity scene, and returns a y value above it. 
	/// </summary>
	public static float GetHeightFromWaveAt(float x){
		float sum = 0;
		for (int i = 0; i < waveComplexity; i++) {
			// scale stretches x: with scale 0.1, x 10 gives scale*x = 1 before the phase is added
			// and f multiplies.
			sum += amplitude[i] * Mathf.Sin(f[i] * (scale*x + offsets[i]));
		}
		return sum;
	}
	
	/// <summary>
	/// Given a x value, return an existing y value above it, which is part of the level's mesh.
	/// </summary>
	public static Vector2 FindNearestPoint(Vector2 p){
		float shortestDist = -1;
		int shortestIndex = -1;
		
		//find the hillonde thats at this point 'p' in the y
		EasyHill2DNode hilldeko = null;
		// Finds the node whose physics vertices span p.x, then uses its deko child's vertices.
		for(int i=0; i<hillNodes.Count; i++){
			Vector3 firstPoint = hillNodes[i].physicsVertices[0];
			Vector3 lastPoint = hillNodes[i].physicsVertices[hillNodes[i].physicsVertices.Length-1];
			
			//overlap found
			if(p.x >= firstPoint.x && p.x <= lastPoint.x){
				hilldeko = hillNodes[i].transform.FindChild("EasyHill2DDeko").gameObject.GetComponent<EasyHill2DNode>();
				break;
			}
		}
		
		//Compare positions in 'hilldeko' to find nearest
		for(int i=0; i<hilldeko.groundVertices.Length; i++){
			float thisDist = (p - new Vector2(hilldeko.physicsVertices[i].x, hilldeko.physicsVertices[i].y)).magnitude;
			if(i == 0){
				shortestDist = thisDist;
				shortestIndex = 0;
			}else{
				if(thisDist < shortestDist){
					shortestDist = thisDist;
					shortestIndex = i;
				}
			}
		}
			
		if(shortestIndex != -1 && shortestIndex < hilldeko.groundVertices.Length){
			
			// The nearest vertex is raised by the segment's height.
			return hilldeko.physicsVertices[shortestIndex] + new Vector3(0, hilldeko.segmentHeight, 0);
		}
		
		// Falls back to y 1000.
		return new Vector2(0,1000);
	}
	
	/// <summary>
	/// Used for terrain height generation.
	/// This function takes a global x value, and if not outside of the mesh, it should return itself . Basically does nothing.
	/// If outside of the mesh, do return a point overlapping its mesh above it. 
	/// </summary>
	public static float GetHeightFromTerrainAt(float x){
		// The +3 offset matches the curve drawn in OnDrawGizmos.
		float yNoSetPosition = GetHeightFromWaveAt(x) + heightOfWholeLevel + 3;
		float yPositionSetByTemporaryMesh = FindNearestPoint( new Vector2(x, yNoSetPosition) ).y;
		
		//Which of the two Y's above is indeed the one we want, or choose the highest if both exists 
		return yNoSetPosition > yPositionSetByTemporaryMesh? yNoSetPosition : yPositionSetByTemporaryMesh ;
	}
	
	
	
	/// <summary>
	///  draw the sin wave using unity Gizmo functions.  
	/// </summary>
	private void OnDrawGizmos() {
		// Draws only after SetWave, from x 0 to lastX in 0.1 steps.
		if (f != null) {
			Gizmos.color = Color.red;
			float x = 0;
			float xStep = 0.1f;
			while (x < lastX) {
				
				Vector3 p1 = new Vector3(x, GetHeightFromWaveAt(x) + heightOfWholeLevel + 3, 0);
				
				x += xStep;
				
				Vector3 p2 = new Vector3(x, GetHeightFromWaveAt(x) + heightOfWholeLevel + 3, 0);
				Gizmos.DrawLine(p1, p2);
			}
		}
	}
}
