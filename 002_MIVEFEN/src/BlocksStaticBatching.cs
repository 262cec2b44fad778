using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Mesh Static Batching.
/// </summary>
public class BlocksStaticBatching : MonoBehaviour {

	#region Editable

	public GameObject[] block;

	#endregion

	#region Override & Private Methods

	// Static batching on world blocks
	private void Start() {
		// Create list of meshes which should be readable after batching for collider mesh assignment
        List<Mesh> meshesList = new List<Mesh>();

		// Iterate through all the blocks
        for (int i = 0; i < block.Length; i++) {
            // Get all mesh renderers
            MeshRenderer[] allMeshRenderers = block[i].GetComponentsInChildren<MeshRenderer>(true);

            // Do static batching only when at least two mesh renderers has the same material
            var combinedMeshRenderers = from r in allMeshRenderers                        // Take r from mesh renderers
                where r.sharedMaterials.Length == 1                                             // Reject mesh renderers with multiple material references
                where r.GetComponent<MeshFilter>() && r.GetComponent<MeshFilter>().sharedMesh   // Reject mesh renderers without mesh
                select r;                                                                       // All others take and store in new sequence
                                                                                                // combinedMeshRenderers representing mesh renderers which will be combined
            var combinableMeshRendersGroupedByMaterial =                                        // combinableMeshRendersGroupedByMaterial representing material groups with more than one mesh renderer using the material
                from r in combinedMeshRenderers                                           // Take r from combinedMeshRenderers
                group r by r.sharedMaterial                                                     // group by sharedMaterial
                into g                                                                          // and name this group as g
                where g.Count() > 1                                                             // Take only groups containing more than one mesh renderer
                select g;                                                                       // All others take and store in new sequence  

            // Materials combining
            foreach (var materialGroup in combinableMeshRendersGroupedByMaterial) {
                // Get collection of all objects of the material group
                var materialGroupGameObjects = (from r in materialGroup                     // Take r from materialGroup
                                               select r.gameObject                          // Take and store gameObject
                                               ).ToArray();                                 // Make array from resulting sequence

                // Get collection of all non readable meshes to set for collider after batching
				var nonReadableMeshesInGroup = (from o in materialGroupGameObjects           // Take o from materialGroup gameObjects
                                               select o.GetComponent<MeshFilter>()           // Take and store MeshFilter component
                                               into f                                        // Give MeshFilter components collection f name
                                               where f && !f.sharedMesh.isReadable           // Take only valid mesh filters containing non readable meshes
                                               select f.sharedMesh                           // Take and store collider meshes 
                                               ).ToList();                                   // Make list from resulting enumeration

                meshesList.AddRange(nonReadableMeshesInGroup);                               // Store non readable meshes for all material groups

                // Static batch combine method, all gameObjects has to be attached to block gameObject before combining to resolve coordinates problem
                Combine(materialGroupGameObjects, block[i]);
            }
        }

		// Get distinct nonReadable mesh collider list
        meshesList = meshesList.Distinct().ToList();
    }

    /// <summary>
    /// The objects must not move after this call, since their geometry is baked into the combined
    /// mesh.
    /// </summary>
    public void Combine(GameObject[] gos, GameObject staticBatchRoot) {
        StaticBatchingUtility.Combine(gos, staticBatchRoot);
    }

	// Return tag which depends on class name
	private string GetTag()
	{
		return "[" + GetType() + "] ";
	}

	#endregion Override & Private Methods
}
