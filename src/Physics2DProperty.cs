/*
 * Sets up and switches the 2D physics of a unit whose colliders and joints are grouped into named
 * parts. Init numbers each part, maps it by name, hooks a CollisionDelegate aimed at the unit onto
 * each collider, and gives each collider a physics material before recording the bounciness that
 * material ends up with. Later calls address parts by array index or, through the name map Init
 * fills, by name: they turn colliders and joints on or off, change bounciness or write the
 * recorded value back, and move objects to a layer. A static default material, created on first
 * use, is shared by colliders that had none, so a bounciness change first gives such a collider
 * its own material.
 */
using UnityEngine;
using ProjectA;
using System;
using System.Collections.Generic;

[Serializable]
public class Physics2DProperty : ObjectProperty
{
    public Rigidbody2D rigidBody2D;
    public Joint2D[] joint2Ds;
    /// <summary>
    /// SetLayer walks this array and joint2Ds rather than the colliders listed under each part, so
    /// a collider must appear here for its layer to change.
    /// </summary>
    public Collider2DExtend[] collider2DExes;
    /// <summary>
    /// Each part's position in this array becomes its physics2DPartsIdx in Init, and the index
    /// overloads below address parts by that position.
    /// </summary>
    public Physics2DParts[] physics2DParts;

    /// <summary>
    /// Filled by Init with the first part seen under each name; a later part with the same name
    /// stays reachable by index but not by name. It is empty until Init runs, so name lookups
    /// return null before then.
    /// </summary>
    private Dictionary<string, Physics2DParts> _dicPhysics2DParts = new Dictionary<string, Physics2DParts>();

    /// <summary>
    /// Shared by every instance of this class: it is created on the first SetupPhysicsMaterial2D
    /// call with bounciness 0.75 and friction 0.4, and given to colliders that had no material and
    /// were not set up with their own values.
    /// </summary>
    private static PhysicsMaterial2D defaultPhysicsMaterial;

    //override 하려면  base.Init(m_unitBase); 를 맨앞에 호출해야함.
    public override void Init(UnitBase unitBase)
    {
        base.Init(unitBase);
        for (int i = 0; i < physics2DParts.Length; ++i)
        {
            // This stored index is what SetEnablePhysics(Physics2DPartsParamData) passes on after
            // its name lookup.
            physics2DParts[i].physics2DPartsIdx = i;
            Collider2DExtend[] collider2DExtends = physics2DParts[i].collider2DExtends;
            if (_dicPhysics2DParts.ContainsKey(physics2DParts[i].physics2DPartsName))
            {
            }
            else
            {
                _dicPhysics2DParts.Add(physics2DParts[i].physics2DPartsName, physics2DParts[i]);
            }
            for (int j = 0; j < collider2DExtends.Length; ++j)
            {
                // Empty slots and entries without a collider get no delegate, no material and no
                // recorded bounciness.
                if(collider2DExtends[j] == null)
                {
                    continue;
                }
                if(collider2DExtends[j].collider2D == null)
                {
                    continue;
                }
                CollisionDelegate cd = collider2DExtends[j].collider2D.GetOrAddComponent<CollisionDelegate>();
                cd.SetObj(unitBase);
                SetupPhysicsMaterial2D(collider2DExtends[j].collider2D, collider2DExtends[j].isSetting, collider2DExtends[j].friction, collider2DExtends[j].bounciness, collider2DExtends[j].initDisable);
                // Read after setup so it holds the value actually in effect: the part's own
                // bounciness when isSetting is true, the default's 0.75 when the collider had no
                // material, or the collider's existing material otherwise. RevertBounciness writes
                // this value back.
                collider2DExtends[j].originBounciness = collider2DExtends[j].collider2D.sharedMaterial.bounciness;
            }
        }
    }

    public void RevertBounciness()
    {
        // Loops over the part array, so it covers every part, including ones with duplicate names.
        for (int i = 0; i < physics2DParts.Length; ++i)
        {
            Collider2DExtend[] collider2DExtends = physics2DParts[i].collider2DExtends;
            for (int j = 0; j < collider2DExtends.Length; ++j)
            {
                if (collider2DExtends[j].collider2D == null)
                {
                    continue;
                }
                // A collider that ChangeBounciness moved off the static default restores its own
                // copy; one still on the default gets the default's unchanged value back.
                collider2DExtends[j].collider2D.sharedMaterial.bounciness = collider2DExtends[j].originBounciness;
                // The off-then-on toggle leaves the collider enabled afterwards, even one turned
                // off by SetEnablePhysics or by initDisable.
                collider2DExtends[j].collider2D.enabled = false;
                collider2DExtends[j].collider2D.enabled = true;
            }
        }
    }

    /// <summary>
    /// Applies the same bounciness to every part in array order; the index overload handles the
    /// shared default material.
    /// </summary>
    public void ChangeBounciness(float bounciness)
    {
        for (int i = 0; i < physics2DParts.Length; ++i)
        {
            ChangeBounciness(i, bounciness);
        }
    }

    public void ChangeBounciness(int physics2DPartsIdx, float bounciness)
    {
        // An index at or past the array length does nothing.
        if (physics2DParts.Length > physics2DPartsIdx)
        {
            Collider2DExtend[] collider2DExtends = physics2DParts[physics2DPartsIdx].collider2DExtends;
            for (int j = 0; j < collider2DExtends.Length; ++j)
            {
                if (collider2DExtends[j].collider2D == null)
                {
                    continue;
                }
                // A collider on the static default first gets its own copy, so other colliders
                // keep the default's bounciness.
                if (collider2DExtends[j].collider2D.sharedMaterial == defaultPhysicsMaterial)
                {
                    SetupPhysicsMaterial2D(collider2DExtends[j].collider2D, true, defaultPhysicsMaterial.friction, defaultPhysicsMaterial.bounciness, false);
                }
                collider2DExtends[j].collider2D.sharedMaterial.bounciness = bounciness;
                // As in RevertBounciness, the toggle leaves every touched collider enabled.
                collider2DExtends[j].collider2D.enabled = false;
                collider2DExtends[j].collider2D.enabled = true;
            }
        }
    }

    /// <summary>
    /// With isSetting true the collider gets a new material of its own built from friction and
    /// bounciness; otherwise it keeps any material it has and only a collider with none receives
    /// the shared default. The collider is then toggled off and on, and initDisable leaves it off.
    /// Example: isSetting false, no material and initDisable true give the default material with
    /// bounciness 0.75 and a disabled collider.
    /// </summary>
    public void SetupPhysicsMaterial2D(Collider2D collider2D, bool isSetting, float friction, float bounciness, bool initDisable)
    {
        if(defaultPhysicsMaterial == null)
        {
            defaultPhysicsMaterial = new PhysicsMaterial2D();
            defaultPhysicsMaterial.bounciness = 0.75f;
            defaultPhysicsMaterial.friction = 0.4f;
        }

        if (isSetting)
        {
            PhysicsMaterial2D material = new PhysicsMaterial2D();
            material.friction = friction;
            material.bounciness = bounciness;
            collider2D.sharedMaterial = material;
        }
        else
        {
            if(collider2D.sharedMaterial == null)
            {
                collider2D.sharedMaterial = defaultPhysicsMaterial;
            }
        }
        collider2D.enabled = false;
        collider2D.enabled = true;
        if (initDisable)
        {
            collider2D.enabled = false;
        }
    }

    /// <summary>
    /// Null data is ignored. The part is found through the name map Init fills, so before Init, or
    /// for an unknown name, nothing changes.
    /// </summary>
    public void SetEnablePhysics(Physics2DPartsParamData physics2DPartsParamData)
    {
        if(physics2DPartsParamData == null)
        {
            return;
        }

        Physics2DParts physics2dParts = GetPhysics2DPartsByPhysics2DPartsName(physics2DPartsParamData.physics2DPartsName);

        if (physics2dParts != null)
        {
            SetEnablePhysics(physics2dParts.physics2DPartsIdx, physics2DPartsParamData.enable);
        }
    }

    /// <summary>
    /// Switches every collider and joint of every part, then makes the unit's own Rigidbody2D
    /// kinematic when disabling and non-kinematic when enabling, so a disabled unit is not moved by
    /// forces in the physics simulation.
    /// </summary>
    public void SetEnablePhysics(bool enable)
    {
        for (int i = 0; i < physics2DParts.Length; ++i)
        {
            Collider2DExtend[] collider2DExtends = physics2DParts[i].collider2DExtends;
            for (int j = 0; j < collider2DExtends.Length; ++j)
            {
                if (collider2DExtends[j].collider2D == null)
                {
                    continue;
                }
                collider2DExtends[j].collider2D.enabled = enable;
            }

            Joint2DExtend[] joint2DExtends = physics2DParts[i].joint2dExtends;
            for (int j = 0; j < joint2DExtends.Length; ++j)
            {
                if (joint2DExtends[j].joint2D == null)
                {
                    continue;
                }
                joint2DExtends[j].joint2D.enabled = enable;
            }
        }

        if (_unitBase != null && _unitBase.GetComponent<Rigidbody2D>() != null)
        {
            _unitBase.GetComponent<Rigidbody2D>().isKinematic = !enable;
        }
    }

    /// <summary>
    /// Same switch for one part, but it leaves the Rigidbody2D as it is; an index at or past the
    /// array length does nothing.
    /// </summary>
    public void SetEnablePhysics(int physics2DPartsIdx, bool enable)
    {
        if (physics2DParts.Length > physics2DPartsIdx)
        {
            Collider2DExtend[] collider2DExtends = physics2DParts[physics2DPartsIdx].collider2DExtends;
            for (int j = 0; j < collider2DExtends.Length; ++j)
            {
                if (collider2DExtends[j].collider2D == null)
                {
                    continue;
                }
                collider2DExtends[j].collider2D.enabled = enable;
            }

            Joint2DExtend[] joint2DExtends = physics2DParts[physics2DPartsIdx].joint2dExtends;
            for (int j = 0; j < joint2DExtends.Length; ++j)
            {
                if (joint2DExtends[j].joint2D == null)
                {
                    continue;
                }
                joint2DExtends[j].joint2D.enabled = enable;
            }
        }
    }

    /// <summary>
    /// Returns null for a name not in the map; a null name makes Dictionary.TryGetValue throw
    /// ArgumentNullException.
    /// </summary>
    public Physics2DParts GetPhysics2DPartsByPhysics2DPartsName(string partsName)
    {
        Physics2DParts physics2dParts = null;
        if (_dicPhysics2DParts.TryGetValue(partsName, out physics2dParts))
        {
            return physics2dParts;
        }
        return physics2dParts;
    }


    /// <summary>
    /// Sets the layer on the GameObjects of the colliders in collider2DExes, of the Rigidbody2D on
    /// this component's own GameObject, and of each joint in joint2Ds; colliders held only under
    /// physics2DParts keep their layer.
    /// </summary>
    public void SetLayer(int layer)
    {
        foreach (var collider2DEx in collider2DExes)
        {
            if (collider2DEx.collider2D != null)
                collider2DEx.collider2D.gameObject.layer = layer;
        }
        if (GetComponent<Rigidbody2D>() != null)
            GetComponent<Rigidbody2D>().gameObject.layer = layer;

        foreach (var joint2D in joint2Ds)
        {
            joint2D.gameObject.layer = layer;
        }
    }


}
