/*
 * Shares one AnimController2D among every renderer showing the same AnimData2D with equal
 * properties, and advances each shared controller once a frame.
 */
using System.Collections.Generic;
using UnityCommon.Singleton;
using UnityEngine;

namespace UnityCommon.Anim2D
{
	public class AnimController2DCache : SingletonBehaviour<AnimController2DCache>
	{
		public class Item
		{
			public AnimController2D controller;
			public AnimData2DProperties properties;
			internal AnimData2D data;
			internal int users;
		}

		private readonly List<Item> items = new List<Item>();

		/// <summary>
		/// The shared controller for the pair, made and started on first use; every Acquire
		/// needs one Release.
		/// </summary>
		public Item Acquire(AnimData2D data, AnimData2DProperties properties)
		{
			Item item = items.Find(i => i.data == data && i.properties == properties);
			if (item == null)
			{
				item = new Item { data = data, properties = properties, controller = new AnimController2D(properties) };
				item.controller.Init(data);
				items.Add(item);
			}
			item.users++;
			return item;
		}

		/// <summary>
		/// The last release of an item drops its controller.
		/// </summary>
		public void Release(Item item)
		{
			if (--item.users == 0 && items.Remove(item))
			{
				item.controller.Destroy();
			}
		}

		private void Update()
		{
			foreach (Item item in items.ToArray())
			{
				item.controller.Update(Time.deltaTime);
			}
		}
	}
}
