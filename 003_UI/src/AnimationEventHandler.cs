/*
 * Maps names passed from animation events to UnityEvents set up in the inspector. An animation
 * clip's event calls TriggerEvent with a string. The first call builds a name-keyed lookup from
 * the serialized handler list, and each later call invokes the matching action, if there is one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;

/// <summary>
///     Provides a mechanism for mapping named events from an animation clip to specific event handlers that exist either on
///     the same
///     object or a child of it.
///     Specifically, whenever the attached <see cref="Animator" /> plays <see cref="TriggerEvent" /> with a matching name,
///     the respective event handler will be invoked.
/// </summary>
/// <example>
///     <para>Suppose we have the following Hierarchy on an <see cref="Animator" />'s root <see cref="GameObject" />:</para>
///     <para>GameObject0</para>
///     <para>|- GameObject1</para>
///     <para>-- GameObject2</para>
///     <para>And the following setup in the <see cref="Animator" /> Inspector:</para>
///     <para>handlers:</para>
///     <para>- name: a</para>
///     <para>action:</para>
///     <para>+ Invokes <see cref="BlockingAnimationEvent.FinishBlocking" /> on GameObject1</para>
///     <para>- name: b</para>
///     <para>action:</para>
///     <para>+ Invokes <see cref="BlockingAnimationEvent.FinishBlocking" /> on GameObject2</para>
///     <para>
///         If an animation event with the name "a" is executed, then <see cref="BlockingAnimationEvent.FinishBlocking" />
///         will be invoked on GameObject1.
///     </para>
///     <para>
///         If an animation event with the name "b" is executed, then <see cref="BlockingAnimationEvent.FinishBlocking" />
///         will be invoked on GameObject2.
///     </para>
///     <para>
///         If an animation event with an unlisted name is executed, nothing is invoked.
///     </para>
/// </example>
/// <remarks>
///     <para>
///         The <see cref="UnityEvent" />s are stored as collections of <see cref="EventHandlerInfo" /> with a name
///         field and an action field. This is done instead of directly referencing <see cref="UnityEvent" />
///         in the attached animation clip because not all assets can be referenced at the same time. This prevents circular
///         dependencies in addition to allowing finer control of the clip's events.
///     </para>
///     <para>
///         How it works is that the first time <see cref="TriggerEvent" /> is invoked, we create a name-value pair with
///         the <see cref="name" /> field as the key and the <see cref="EventHandlerInfo" /> itself as the value. Then any
///         time
///         <see cref="TriggerEvent" /> is invoked with a matching <see cref="name" />, we invoke the <see cref="EventHandlerInfo" />'s
///         respective <see cref="action" />.
///     </para>
/// </remarks>
public sealed class AnimationEventHandler : MonoBehaviour {

	/// <summary>
	/// Edited in the inspector and read only once, on the first TriggerEvent, so entries changed at
	/// runtime after that are not picked up.
	/// </summary>
	[SerializeField]
	List<EventHandlerInfo> handlers;

	Dictionary<string, EventHandlerInfo> handlerLookup;

	public void TriggerEvent(string name) {
		// ToDictionary throws if two entries share a name or an entry's name is null, so handler
		// names must be unique and set. When it throws, the field stays null and the next call
		// tries the build again; once built, the lookup is reused for the life of the component.
		handlerLookup = handlerLookup ?? handlers.ToDictionary(eventInfo => eventInfo.name);
		// A name with no entry does nothing, while a null name makes TryGetValue throw.
		if (handlerLookup.TryGetValue(name, out EventHandlerInfo info)) {
			info.action.Invoke();
		}
	}

	/// <summary>
	/// Serializable so the list shows in the inspector; names are matched with the default
	/// case-sensitive string comparer.
	/// </summary>
	[System.Serializable]
	public sealed class EventHandlerInfo {
		[SerializeField]
		public string       name;
		[SerializeField]
		public UnityEvent action;
	}

}
