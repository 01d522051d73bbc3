/*
 * The object's ID is its GameObject name. SetId strips one bracketed suffix before renaming the
 * object.
 */
using UnityEngine;

public class ObjectBase : InteractableObjectWithParameters
{
	public string GetId()
	{
		return name;
	}

	public virtual void SetId(string id)
	{
		if(id.Contains("(") && id.Contains(")"))
		{
			// For "Tree (1)": start = 5 - 1 = 4 and end = 7 + 1 = 8, so 4 characters are removed,
			// leaving "Tree".
			var start = id.IndexOf("(") - 1;
			var end = id.IndexOf(")") + 1;
			id = id.Remove (start, end - start);
		}
		name = id;
	}

	public string GetSavePath()
	{
		var path = "";
		// Walks up the parents, prepending "/name" for each, and stops at the first ObjectBase
		// ancestor, prepending "(id)". Under Room (an ObjectBase) and Shelf, this gives
		// "(Room)/Shelf". With no ObjectBase ancestor, the leading slash is dropped.
		for(var root = transform.parent; root != null; root = root.parent)
		{
			var objectBase = root.GetComponent<ObjectBase>();
			if(objectBase != null)
			{
				path = "(" + objectBase.GetId() + ")" + path;
				break;
			}
			else
			{
				path = "/" + root.name + path;
			}
		}

		if(path.StartsWith("/"))
			path = path.Substring(1, path.Length - 1);

		return path;
	}
}
