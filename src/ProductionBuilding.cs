/*
 * Runs a timed production cycle for a building and turns each finished cycle into a spawned
 * product object. Every frame, Update refreshes the humorist icon. When no product exists, no
 * cycle is running and game time is moving, Update also starts the playAnim coroutine. playAnim
 * counts scaled game time up to the production time, then OnProductionFinished launches an
 * item-fly effect. The effect's finish callback, OnItemFlyFinish, instantiates the product and
 * clears the running flag. The isProductionAnimationPlaying flag and the product field keep Update
 * from starting another cycle while one runs or a product is waiting. The destroyed flag set by
 * DeInit stops the pending steps.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
using TimeManagerEngine;

namespace TimeManagerEngine
{

    /// <summary>
    /// производственное здание, то есть то, что анимирует произвоство в юнити
    /// </summary>
    public class ProductionBuilding : BaseBuilding
    {
        /// <summary>
        /// Raised once a finished cycle has launched its fly effect, before the product object
        /// exists.
        /// </summary>
        public event Action productCreated_event;

        /// <summary>
        /// Raised after OnItemFlyFinish has created, initialised and registered the product.
        /// </summary>
        public event Action productFlyFinish_event;

        /// <summary>
        /// The spawned product still attached to this building; while it is non-null, ShouldProduce
        /// returns false and no new cycle starts.
        /// </summary>
        public BaseObject product;

        public ResourceType product_type;

        /// <summary>
        /// Shown by UpdateHumoristIcon when a humorist exists in the scene and the available action
        /// is not an upgrade.
        /// </summary>
        public GameObject m_HumoristIcon;
        public GameObject m_ActiveHumoristIcon;
        /// <summary>
        /// Setting it also shows m_ActiveHumoristIcon exactly when a humorist is assigned, if that
        /// icon is set.
        /// </summary>
        public Humorist CurrentHumorist
        {
            get { return m_CurrentHumorist; }
            set
            {
                m_CurrentHumorist = value;
                if (m_ActiveHumoristIcon)
                {
                    m_ActiveHumoristIcon.SetActive(m_CurrentHumorist != null);
                }
            }
        }
        /// <summary>
        /// Speed multiplier applied once all workers have arrived: 2 with a humorist assigned,
        /// otherwise 1.
        /// </summary>
        public float HumoristBoostScale { get { return CurrentHumorist == null ? 1f : 2f; } }
        private Humorist m_CurrentHumorist;


        /// <summary>
        /// Set at the start of playAnim and cleared only in OnItemFlyFinish, so it spans both the
        /// timer and the fly effect.
        /// </summary>
        protected bool isProductionAnimationPlaying = false;
        
        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            // Reset so that a reinitialised building can start a new cycle.
            isProductionAnimationPlaying = false;
        }

        /// <summary>
        /// Checked before the fly effect is created and again when it finishes, so a building
        /// deinitialised mid-cycle spawns nothing.
        /// </summary>
        private bool destroyed;

        public override bool DeInit(bool destroy = false, float destroyDelay = 0)
        {
            destroyed = true;
            return base.DeInit(destroy, destroyDelay);
        }

        private void UpdateHumoristIcon()
        {
            if (m_HumoristIcon)
            {
                ActionType action = wqLocalSingletonBehaviour<GameLogicManager>.I.GetAvailableAction(this, true);
                // Hidden while an upgrade is the available action; HumoristExists scans the scene
                // on each call, and this method runs every frame.
                m_HumoristIcon.SetActive(action != ActionType.Act_Obj_Upgrade && HumoristExists());
            }
        }

        protected override void Update()
        {
            base.Update();
            UpdateHumoristIcon();
            // StartCoroutine runs playAnim up to its first yield immediately, so the flag is
            // already true when the next frame checks ShouldProduce.
            if (ShouldProduce()) StartCoroutine(playAnim());
        }

        protected virtual bool ShouldProduce()
        {
            // A game time scale of zero holds production off.
            return product == null && !isProductionAnimationPlaying && wqGlobalSingletonBehaviour<AppTimer>.Instance.gameTimeScale > 0f;
        }

        protected virtual IEnumerator playAnim()
        {
            isProductionAnimationPlaying = true;
            int time = GetProductionTime();

            // A production time of 0 falls back to 12 units of game time.
            if (time == 0)
                time = 12;

            if (workAnim != null)
            {
                workAnim.Play();
            }

            float passedTime = 0;
            // Example: time 12, ProductionSpeedCoeff 1, humorist assigned and all workers arrived
            // adds 2 per game second, so the cycle finishes after 6 game seconds; before the
            // workers arrive the humorist boost is not applied.
            while (passedTime < time)
            {
                if (!IsAllWorkersArrived)
                    passedTime += wqGlobalSingletonBehaviour<AppTimer>.I.gameDTime * wqLocalSingletonBehaviour<BoostsManager>.I.ProductionSpeedCoeff;
                else
                    passedTime += wqGlobalSingletonBehaviour<AppTimer>.I.gameDTime * HumoristBoostScale * wqLocalSingletonBehaviour<BoostsManager>.I.ProductionSpeedCoeff;

                // Waits one frame per step; after each frame the work animation is restarted if
                // none of its cycle parts is still playing, so it keeps looping for the whole
                // cycle.
                yield return true;
                if (workAnim != null)
                {
                    if (!workAnim.cycleParts.Any(a => a.isPlaying))
                    {
                        workAnim.Play();
                    }
                }

            }

            OnProductionFinished();
        }

        protected virtual int GetProductionTime()
        {
            return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetProductionTime(ObjectType);
        }

        [ContextMenu("PRODUCE")]
        protected virtual void OnProductionFinished()
        {
            if (workAnim != null)
            {
                workAnim.StopImmediately();
            }

            ObjectType producedObjectType = GetResType();
            wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(GetAudioClipId(), 0);

            Vector3 itemFlyFromPosition;
            // A spawnPoint that is approximately zero on all three axes counts as unset, so a
            // random work point is used instead.
            if (!Mathf.Approximately(spawnPoint.x, 0f)
                || !Mathf.Approximately(spawnPoint.y, 0f)
                || !Mathf.Approximately(spawnPoint.z, 0f))
            {
                itemFlyFromPosition = transform.position + spawnPoint;
            }
            else
            {
                itemFlyFromPosition = workPoints.RandomElement().visualPoint.position;
            }
            // Places the fly target 20 units lower on z than the chosen point; the product itself
            // later uses 9.5.
            itemFlyFromPosition.z -= 20f;

            // The sound has already played by now; on a destroyed building no effect or product
            // follows, and the running flag stays set.
            if (destroyed) return;

            EffectItemFly itemFlyEffect = wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect(EffectType.kEffect_ItemFly, itemFlyFromPosition, null, false).gameObject.GetComponent<EffectItemFly>();

            // The type is captured now, so the callback spawns this type even if product_type
            // changes meanwhile.
            itemFlyEffect.OnFinishEffect += () => OnItemFlyFinish(producedObjectType);

            // The item flies from the building's own position to the chosen point.
            itemFlyEffect.Play(
                transform.position,               // from
                itemFlyFromPosition,              // to
                producedObjectType                // type of obj
            );

            if (productCreated_event != null)
            {
                productCreated_event();
            }
        }

        protected virtual ObjectType GetResType()
        {
            // Maps the ResourceType to the ObjectType member of the same name; Enum.Parse throws
            // ArgumentException when no such member exists.
            return (ObjectType)Enum.Parse(typeof(ObjectType), product_type.ToString());
        }

        protected virtual void OnItemFlyFinish(ObjectType producedObjectType)
        {
            if (destroyed) return;

            GameObject ObjectToInstantiate = wqLocalSingletonBehaviour<ObjectsManager>.I.GetPrefab(producedObjectType);

            Vector3 instantiatePosition;
            //если в Unity по этим осям заданы ненулевые значения - берем их, иначе спавним в рандоме
            if (!Mathf.Approximately(spawnPoint.x, 0f)
                || !Mathf.Approximately(spawnPoint.y, 0f)
                || !Mathf.Approximately(spawnPoint.z, 0f))
            {
                instantiatePosition = transform.position + spawnPoint;
            }
            else
            {
                // Picks a random work point again, which can differ from the one chosen for the
                // fly effect.
                instantiatePosition = workPoints.RandomElement().visualPoint.position;
            }
            instantiatePosition.z -= 9.5f;

            GameObject go = (GameObject)GameObject.Instantiate(ObjectToInstantiate, instantiatePosition, Quaternion.identity);
            go.transform.parent = transform;

            product = go.GetComponent<BaseObject>();
            product.ObjectID = Mathf.Abs(go.GetHashCode());
            product.ObjectPathPoint = ObjectPathPoint;
            product.Init(producedObjectType);

            if (m_CurrentHumorist != null)
            {
                // The humorist bonus is decided when the product appears, not when the cycle
                // started.
                product.RewardMultiplier = 2;
            }

            (product as Obstacle).creator = ObjectType;

            wqLocalSingletonBehaviour<ObjectsManager>.I.objectsList.Add(product);

            // Clearing the flag only now keeps Update from starting another cycle during the fly
            // effect; from here on, the non-null product holds production off.
            isProductionAnimationPlaying = false;

            if (productFlyFinish_event != null)
            {
                productFlyFinish_event();
            }
        }

        protected virtual AudioClipId GetAudioClipId()
        {
            switch (product_type)
            {
                case ResourceType.Res_Food:
                    return AudioClipId.sound_produce_food;
                case ResourceType.Res_Wood:
                    return AudioClipId.sound_produce_wood;
                case ResourceType.Res_Stone:
                    return AudioClipId.sound_produce_stone;
                case ResourceType.Res_Gem:
                    return AudioClipId.sound_produce_crystal;
                default:
                    // Resource types not listed here fall back to the music_main_menu clip id.
                    return AudioClipId.music_main_menu;
            }
        }
        
        /// <summary>
        /// True when any House has humorist workers or any BuildingArea is set to build
        /// Obj_HumoristHouse01; FindObjectsOfType returns only active objects.
        /// </summary>
        private bool HumoristExists()
        {
            House[] houses = FindObjectsOfType<House>();
            for (int i = 0; i < houses.Length; i++)
            {
                if (houses[i].workerType == ResourceType.Res_Humorist)
                {
                    return true;
                }
            }
            BuildingArea[] buildingArea = FindObjectsOfType<BuildingArea>();
            for (int i = 0; i < buildingArea.Length; i++)
            {
                if (buildingArea[i].objToBuild == ObjectType.Obj_HumoristHouse01)
                {
                    return true;
                }
            }
            return false;
        }
    }

}
