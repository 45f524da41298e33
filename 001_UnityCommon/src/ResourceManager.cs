/*
 * Keeps one shared instance per resource name with a reference count. Get creates and initializes
 * the file on first request and increments the count on later requests. Release decrements the
 * count and, at zero, drops the entry and releases the file, so the next Get builds a fresh instance.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using sys;


public class ResourceManager <T> : SingletonStatic<ResourceManager<T>> where T : IResourceFile,new() 
{
	private class ResourcePair
	{
		public T file;
		public int count;
		public ResourcePair(T f, int c)
		{
			file = f;
			count = c;
		}

	}

	Dictionary<string, ResourcePair> resources_ = new Dictionary<string,ResourcePair>();

	public T Get(String name)
	{
		try
		{
			ResourcePair val = resources_[name];
			val.count += 1;
			return val.file;
		}
		catch
		{
			T fileEntry = new T();
			fileEntry.Initialize(name);
			ResourcePair val = new ResourcePair(fileEntry,1);
			resources_[name] = val;
			return val.file;
		}
	}

	public void Release(T file)
	{
		ResourcePair r = resources_[file.Name];
		r.count -= 1;
		if (r.count == 0)
		{
			resources_.Remove(file.Name);
			r.file.Release();
		}


	}
}
