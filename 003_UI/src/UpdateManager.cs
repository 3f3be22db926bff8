using System;
using System.Collections.Generic;
using Service;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Calls the registered receivers from GlobalState's own Update, LateUpdate and FixedUpdate.
/// PersistentUpdates live through scene loads; the other lists belong to the scene and are emptied
/// when it unloads.
/// </summary>
public sealed class UpdateManager : MonoBehaviour, UpdateService
{
    private readonly ReceiverList<UpdateReceiver> updates = new ReceiverList<UpdateReceiver>();
    private readonly ReceiverList<UpdateReceiver> persistentUpdates = new ReceiverList<UpdateReceiver>();
    private readonly ReceiverList<LateUpdateReceiver> lateUpdates = new ReceiverList<LateUpdateReceiver>();
    private readonly ReceiverList<FixedUpdateReceiver> fixedUpdates = new ReceiverList<FixedUpdateReceiver>();

    public UpdateReceiverList<UpdateReceiver> Updates { get { return this.updates; } }
    public UpdateReceiverList<UpdateReceiver> PersistentUpdates { get { return this.persistentUpdates; } }
    public UpdateReceiverList<LateUpdateReceiver> LateUpdates { get { return this.lateUpdates; } }
    public UpdateReceiverList<FixedUpdateReceiver> FixedUpdates { get { return this.fixedUpdates; } }

    private void Awake()
    {
        SceneManager.sceneUnloaded += this.OnSceneUnloaded;
    }

    private void OnDestroy()
    {
        SceneManager.sceneUnloaded -= this.OnSceneUnloaded;
    }

    private void Update()
    {
        this.persistentUpdates.Call(r => r.OnUpdate());
        this.updates.Call(r => r.OnUpdate());
    }

    private void LateUpdate()
    {
        this.lateUpdates.Call(r => r.OnLateUpdate());
    }

    private void FixedUpdate()
    {
        this.fixedUpdates.Call(r => r.OnFixedUpdate());
    }

    private void OnSceneUnloaded(Scene scene)
    {
        this.updates.Clear();
        this.lateUpdates.Clear();
        this.fixedUpdates.Clear();
    }

    /// <summary>
    /// Receivers in the order added, each once. A receiver may add or remove receivers while being
    /// called; a removed one is not called again in that pass.
    /// </summary>
    private sealed class ReceiverList<T> : UpdateReceiverList<T> where T : class
    {
        private readonly List<T> receivers = new List<T>();
        private readonly List<T> calling = new List<T>();

        public void Add(T target)
        {
            if (!this.receivers.Contains(target))
            {
                this.receivers.Add(target);
            }
        }

        public void Remove(T target)
        {
            this.receivers.Remove(target);
        }

        public void Clear()
        {
            this.receivers.Clear();
        }

        public void Call(Action<T> call)
        {
            this.calling.Clear();
            this.calling.AddRange(this.receivers);
            for (int i = 0; i < this.calling.Count; i++)
            {
                if (this.receivers.Contains(this.calling[i]))
                {
                    call(this.calling[i]);
                }
            }
        }
    }
}
