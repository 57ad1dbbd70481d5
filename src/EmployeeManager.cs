/*
 * Manages clerks in three collections: a non-serialized array of three hiring candidates, the
 * employed clerks and the fired clerks. Employ moves a candidate into clerks when the count is
 * below the mission's clerk limit. Fire moves a clerk into firedClerk after calling its Fire. Each
 * Clear method disposes the Clerk objects of one collection before emptying it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 员工管理
/// </summary>
[Serializable]
public class EmployeeManager
{
    [Serializable]
    public class Employee
    {
        public int employSlot;
        public Clerk clerk;

        /// <summary>
        /// Disposes the clerk and nulls the reference, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (clerk != null)
            {
                clerk.Dispose();
                clerk = null;
            }
        }

        /// <summary>
        /// Unlike Dispose, this keeps the clerk reference; the fired entry keeps its Clerk until
        /// ClearFiredClerk disposes it.
        /// </summary>
        public void Fire()
        {
            if (clerk != null)
            {
                clerk.Fire();
            }
        }
    }

    /// <summary>
    /// 新人
    /// </summary>
    [NonSerialized]
    public Employee[] candidate = new Employee[3];
    /// <summary>
    /// 员工
    /// </summary>
    public List<Employee> clerks = new List<Employee>();
    /// <summary>
    /// 解雇員工
    /// </summary>
    public List<Employee> firedClerk = new List<Employee>();

    public EmployeeManager()
    {
    }

    public void ClearCandidate()
    {
        if (candidate != null)
        {
            for (int i = 0; i < candidate.Length; i++)
            {
                if (candidate[i] != null)
                {
                    candidate[i].Dispose();
                }
            }
        }
        // Always ends with a fresh array of three empty slots; slots already hired were nulled by
        // Employ, so those clerks are not disposed here.
        candidate = new Employee[3];
    }

    public void ClearClerk()
    {
        if (this.clerks != null)
        {
            for (int i = 0; i < clerks.Count; i++)
            {
                if (clerks[i] != null)
                {
                    clerks[i].Dispose();
                }
            }
            clerks.Clear();
        }
    }
    public void ClearFiredClerk()
    {
        if (this.firedClerk != null)
        {
            for (int i = 0; i < firedClerk.Count; i++)
            {
                if (firedClerk[i] != null)
                {
                    firedClerk[i].Dispose();
                }
            }
            firedClerk.Clear();
        }
    }

    public bool IsEmployable(int index)
    {
        if (candidate == null)
        {
            return false;
        }
        if (candidate[index] == null || candidate[index].clerk == null)
        {
            return false;
        }
        return true;
    }

    public bool IsCanEmploy()
    {
        if (clerks.Count < RuntimeGame.inst.player.storeMission.clerkLimit)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The post is assigned before InitClerkState, and the slot is nulled so ClearCandidate will
    /// not dispose the hired clerk. An index at or past the array length, or an empty slot, does
    /// nothing.
    /// </summary>
    public void Employ(int index,string post)
    {
        if (!IsCanEmploy())
        {
            Debug.Log("员工名额满了!");
            return;
        }
        if (index < candidate.Length)
        {
            Employee can = candidate[index];
            if (can != null && can.clerk != null)
            {
                can.clerk.post = post;
                can.clerk.InitClerkState();
                clerks.Add(can);
                candidate[index] = null;

                can.clerk.RunInBackground(can.clerk.cacheStore.data.isRunInBackground);
                GameMission.OnSetClerkStatus(can.clerk);
            }
        }
    }

    public bool Fire(int index)
    {
        if (index >= 0 && index < clerks.Count)
        {
            // The entry is added to firedClerk before RemoveAt, and clerks after it shift down by
            // one index.
            firedClerk.Add(clerks[index]);
            clerks[index].Fire();
            clerks.RemoveAt(index);
            return true;
        }
        return false;
    }

    public bool Fire(Clerk target)
    {
        int index = clerks.FindIndex(o => o.clerk == target);
        if (index != -1)
        {
            firedClerk.Add(clerks[index]);
            clerks[index].Fire();
            clerks.RemoveAt(index);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true for any clerk not in clerks, including one that was never employed.
    /// </summary>
    public bool IsFire(Clerk target)
    {
        int index = clerks.FindIndex(o => o.clerk == target);
        if (index != -1)
        {
            return false;
        }
        return true;
    }
}
