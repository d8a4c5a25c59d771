/*
 * Holds the parts placed on a vehicle as a list of ParticleData entries, each parented to this
 * object at a local position. addItem appends an entry and records it as the last one, so
 * removeItemLast can undo exactly that placement. removeItem and clear return parts to ObjectPool,
 * and clear also credits one spare per part to SpareManager. toJsonString and fromJsonString
 * round-trip the list through the two serializer classes. Awake gathers avatar and suspension
 * children, which weight needs, and Update eases animated parts back to their recorded positions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using branoren;

namespace dralaVio
{
    using ItemType = Spare.ItemType;

    public class Matrix : MonoBehaviour
    {
        /// <summary>
        /// Draw matrix gizmos for debug.
        /// </summary>
        [Tooltip("Draw matrix gizmos for debug.")]
        public bool                     drawGizmos;
        /// <summary>
        /// Type of wheels will be created after crash. If empty, then wheels will be created by their names respectively.
        /// </summary>
        [Tooltip("Type of wheels will be created after crash. If empty, then wheels will be created by their names respectively.")]
        public string                   wheelType = "Wheel";

        /// <summary>
        /// The grid measures 9 by 6 by 10, which is 540 cells, each Workshop.CellSize wide;
        /// OnDrawGizmos draws it.
        /// </summary>
        public const int                XDimension = 9;
        public const int                YDimension = 6;
        public const int                ZDimension = 10;

        protected Transform[]           _avatarTransforms;
        protected Transform[]           _wheelTransforms;
        private GameObject[]            _extractParticles = new GameObject[0];
        /// <summary>
        /// Entries are kept in insertion order, and toJsonString writes them in that order.
        /// fromJsonString adds them back in the same order, so a round trip keeps it.
        /// </summary>
        private List<ParticleData>      _particleDataList = new List<ParticleData>();
        /// <summary>
        /// Only the most recent addItem is remembered. After one removeItemLast it is null, so a
        /// second call returns an empty string until another part is added.
        /// </summary>
        private ParticleData            _particleLast;
        private ParticleData[,,]        _matrix = new ParticleData[YDimension, XDimension, ZDimension];
        protected float                 _explodeCounter;
        protected float                 _waveBlinkCounter;
        protected bool                  _visible;
        /// <summary>
        /// Gets the number of children.
        /// </summary>
        /// <value>The count.</value>
        public int                      count
        {
            get
            {
                return _particleDataList.Count;
            }
        }
        /// <summary>
        /// Gets the maximum health, which is the number of children.
        /// </summary>
        /// <value>The maximum health.</value>
        public int                      maxHealth
        {
            get
            {
                return _particleDataList.Count;
            }
        }
        /// <summary>
        /// Adds the item.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="position">Position.</param>
        public bool                     addItem(Transform item, ItemType type, Vector3 position)
        {
            // The world position is kept while reparenting, and the next line then overwrites it,
            // so position is always read in this object's local space.
            item.SetParent(transform, true);
            item.localPosition = position;
            item.gameObject.SetActive(true);
            // The entry is built only after localPosition is set, because its constructor captures
            // that value as originalPosition; building it earlier would record the old position.
            ParticleData data = new ParticleData(item, type);
            _particleDataList.Add(data);
            _particleLast = data;
            // Always returns true.
            return true;
        }

        /// <summary>
        /// Removes the last item.
        /// </summary>
        public string                   removeItemLast()
        {
            // Stays empty when there is nothing to undo, which lets callers tell the cases apart.
            string name = string.Empty;
            if (_particleLast != null)
            {
                name = _particleLast.name;
                // Resetting before pooling means the pooled object comes back with zero local
                // position, identity rotation and unit scale.
                _particleLast.reset();
                ObjectPool.poolInstance(_particleLast.transform.gameObject);
                _particleDataList.Remove(_particleLast);
                _particleLast = null;
            }
            return name;
        }
        /// <summary>
        /// Removes the item.
        /// </summary>
        /// <param name="item">Item.</param>
        public void                     removeItem(Transform item)
        {
            // Linear search by transform reference. Only the first match is removed, and an
            // unknown transform leaves everything unchanged.
            for (int i = 0; i < _particleDataList.Count; i++)
            {
                ParticleData data = _particleDataList[i];
                if (data.transform == item)
                {
                    data.reset();
                    ObjectPool.poolInstance(data.transform.gameObject);
                    // Removing while iterating is only valid here because the loop breaks right
                    // after.
                    _particleDataList.Remove(data);
                    // Clearing _particleLast stops a later removeItemLast from resetting and
                    // pooling the same object a second time.
                    if (data == _particleLast) _particleLast = null;
                    break;
                }
            }
        }
        /// <summary>
        /// Clear the matrix.
        /// </summary>
        public void                     clear()
        {

            for (int i = 0; i < _particleDataList.Count; i++)
            {
                ParticleData data = _particleDataList[i];
                data.reset();
                // Unlike the two remove methods, clearing credits one spare per part name back to
                // SpareManager.
                SpareManager.instance.addSpare(data.name, 1);
                ObjectPool.poolInstance(data.transform.gameObject);
            }
            // The list is emptied once after the loop, so the indices stay valid while it
            // iterates.
            _particleDataList.Clear();
            _particleLast = null;
        }
        /// <summary>
        /// Gets the clamped index by position.
        /// </summary>
        /// <returns>The clamped index by position.</returns>
        /// <param name="position">Position.</param>
        private Vector3                 getClampedIndexByPosition(Vector3 position)
        {
            position.x = Mathf.Clamp(position.x, 0, XDimension - 1);
            position.y = Mathf.Clamp(position.y, 0, YDimension - 1);
            position.z = Mathf.Clamp(position.z, 0, ZDimension - 1);
            return position;

        }
        /// <summary>
        /// Returns the weight of the vehicle.
        /// </summary>
        public float                    weight
        {
            get
            {
                // Adds 0.4 per part, 1.7 per avatar child, and 0.9 times the mean absolute scale
                // of each wheel. For example, 10 parts, 1 avatar and 4 unit-scale wheels give 4 +
                // 1.7 + 3.6 = 9.3. Awake must have run first, or the two arrays are null.
                float result = 0.0f;
                result += _particleDataList.Count * 0.4f;
                result += _avatarTransforms.Length * 1.7f;
                for (int i = 0; i < _wheelTransforms.Length; i++)
                {
                    Vector3 localScale = _wheelTransforms[i].localScale;
                    // Absolute values make a mirrored wheel count the same as a normal one; scale
                    // (-1, 0.5, 0.5) gives (1 + 0.5 + 0.5) / 3 ≈ 0.667.
                    float size = (Mathf.Abs(localScale.x) + Mathf.Abs(localScale.y) + Mathf.Abs(localScale.z)) / 3.0f;
                    result += size * 0.9f;
                }
                return result;
            }
        }
        /// <summary>
        /// From the json string.
        /// </summary>
        /// <param name="data">Data.</param>
        public void fromJsonString(string data)
        {
            DocumentSerializer document = JsonUtility.FromJson<DocumentSerializer>(data);
            // An empty document throws. Existing parts are not cleared first, so loading appends
            // to whatever is already placed.
            if (document.particles.Length.Equals(0)) throw new UnityException("Document cannot contain zero children.");
            for (int i = 0; i < document.particles.Length; i++)
            {
                ParticleSerializer particle = document.particles[i];
                if (!ObjectPool.hasInstance(particle.id))
                {
                    // When the pool has no instance for this id, one is loaded from Resources; the
                    // enum name forms the folder, for example "Palette/Cube/<id>".
                    ObjectPool.poolInstanceFromResourses("Palette/" + particle.type + "/" + particle.id, 1);
                }
                GameObject go = ObjectPool.getInstance(particle.id, true);
                // World rotation is set before addItem, and the reparenting there keeps world
                // values. This matches toJsonString, which saves world rotation but local
                // position.
                go.transform.rotation = particle.rotation;
                addItem(go.transform, particle.type, particle.position);
            }
        }
        public string                           toJsonString()
        {
            // The document name is always the fixed string "Name". The array is sized to the part
            // count, and each slot is filled by index.
            DocumentSerializer document = new DocumentSerializer("Name", _particleDataList.Count);
            for (int i = 0; i < _particleDataList.Count; i++)
            {
                ParticleData data = _particleDataList[i];
                // The transform's name is written as the id. fromJsonString uses that id as both
                // the pool key and the resource file name, so a round trip relies on part names
                // matching those keys.
                document.particles[i] = new ParticleSerializer(data.name, data.type, data.position, data.rotation);
            }
            return JsonUtility.ToJson(document);
        }
        public void Awake()
        {
            Transform tAvatar = transform.FindChild("Avatar");
            // transform.parent is dereferenced directly, so this object must have a parent. A
            // missing "Avatar" or "Suspension" child only yields an empty array.
            Transform tSuspension = transform.parent.FindChild("Suspension");
            // Cast<Transform> enumerates direct children only, so nested grandchildren are not
            // counted in weight.
            _avatarTransforms = tAvatar != null ? tAvatar.Cast<Transform>().ToArray() : new Transform[0];
            _wheelTransforms = tSuspension != null ? tSuspension.Cast<Transform>().ToArray() : new Transform[0];
        }
        public void Start()
        {
            for(int i=0;i<_particleDataList.Count;i++)
            {
                ParticleData data = _particleDataList[i];
            }
        }
        public void OnEnable()
        {
            _explodeCounter = -1;
            _visible = true;
        }
        public void OnDrawGizmos()
        {
            if (drawGizmos)
            {
                // This is the full grid size in local units. The box is centred at half that size,
                // so its corner sits at the local origin.
                Vector3 position = new Vector3(Matrix.XDimension, Matrix.YDimension, Matrix.ZDimension) * Workshop.CellSize;
                Color color = Color.grey;
                color.a = 0.5f;
                // Drawing in local space makes the grid follow this object's transform; the matrix
                // is reset afterwards so other gizmos are not affected.
                Gizmos.matrix = transform.localToWorldMatrix;
                Gizmos.color = color;
                Gizmos.DrawWireCube(position - (position * 0.5f), position);
                color = Color.cyan;
                color.a = 0.05f;
                for (int y = 0; y < Matrix.YDimension; y++)
                {
                    for (int x = 0; x < Matrix.XDimension; x++)
                    {
                        for (int z = 0; z < Matrix.ZDimension; z++)
                        {
                            Vector3 pos = new Vector3(x, y, z) * Workshop.CellSize;
                            Gizmos.color = color;
                            // Each cube is shifted by half a cell, so cell (0,0,0) spans 0 to
                            // CellSize on every axis.
                            Gizmos.DrawWireCube(pos + Vector3.one * (Workshop.CellSize * 0.5f), Vector3.one * Workshop.CellSize);
                        }
                    }
                }
                Gizmos.matrix = Matrix4x4.identity;
            }
        }
        public void Update()
        {
            for (int i = 0; i < _particleDataList.Count; i++)
            {
                ParticleData data = _particleDataList[i];
                if(data.isAnimated)
                {
                    // animationTime grows by animationTimeIncrement per second and is clamped to
                    // [0,1]; an increment of 0 never finishes.
                    data.animationTime = Mathf.Clamp01(data.animationTime + data.animationTimeIncrement * Time.deltaTime);
                    // The blend factor rises from 0 at t = 0 to about 0.945 at t = 1, with an
                    // eased start.
                    float alpha = -0.5f * Mathf.Cos(2.670354f * data.animationTime) + 0.5f;
                    // Each frame lerps from the current pose rather than a fixed start, so the
                    // motion compounds. The snap below places the part exactly.
                    data.transform.localPosition = Vector3.Lerp(data.transform.localPosition, data.originalPosition, alpha);
                    data.transform.localRotation = Quaternion.Lerp(data.transform.localRotation, Quaternion.identity, alpha);
                    // Exact equality is reliable because Clamp01 returns exactly 1.0 once the sum
                    // passes it.
                    if(data.animationTime == 1.0f)
                    {
                        data.transform.localPosition = data.originalPosition;
                        data.transform.localRotation = Quaternion.identity;
                        data.isAnimated = false;
                    }
                }
            }
        }

    }
    #region Serializers
    /// <summary>
    /// JsonUtility writes the public fields name and particles. The parameterless constructor is
    /// used when reading.
    /// </summary>
    [System.Serializable]
    class DocumentSerializer
    {
        public string           name;
        public ParticleSerializer[] particles;

        public DocumentSerializer()
        {
        }
        public DocumentSerializer(string name, int count)
        {
            this.name = name;
            this.particles = new ParticleSerializer[count];
        }

    }
    [System.Serializable]
    class ParticleSerializer
    {
        public string            id;
        public ItemType          type;
        public Vector3           position;
        public Quaternion        rotation;

        public ParticleSerializer()
        {

        }
        public ParticleSerializer(string id, ItemType type, Vector3 position, Quaternion rotation)
        {
            this.id = id;
            this.type = type;
            this.position = position;
            this.rotation = rotation;
        }
    }
    #endregion
    /// <summary>
    /// Wraps one placed part with its type and the local position captured at construction. The
    /// animation fields are advanced by Matrix.Update.
    /// </summary>
    class ParticleData
    {
        private Transform _transform;
        public MeshRenderer meshRenderer;
        private Vector3 _originalPosition;
        public Spare.ItemType _type;
        public float distance;

        public float animationTime;
        public float animationTimeIncrement;
        public bool isAnimated;

        public ParticleData(Transform transform, ItemType type)
        {
            this._transform = transform;
            this._type = type;
            this._originalPosition = transform.localPosition;
        }
        public Transform transform
        {
            get
            {
                return this._transform;
            }
            // Assigning a transform also reactivates it and snaps it to the stored
            // originalPosition.
            set
            {
                this._transform = value;
                if (this._transform != null)
                {
                    this._transform.gameObject.SetActive(true);
                    this._transform.localPosition = _originalPosition;
                }
            }
        }
        public Vector3 originalPosition
        {
            get
            {
                return this._originalPosition;
            }
        }
        public Vector3 position
        {
            get
            {
                return this._transform.localPosition;
            }
        }
        /// <summary>
        /// World-space, unlike position, which is local.
        /// </summary>
        public Quaternion rotation
        {
            get
            {
                return this._transform.rotation;
            }
        }
        public string name
        {
            get
            {
                return this._transform.name;
            }
        }
        public ItemType type
        {
            get
            {
                return this._type;
            }
        }
        /// <summary>
        /// Zeroes the local transform and stops animation. It leaves originalPosition and the
        /// active state unchanged.
        /// </summary>
        public void reset()
        {
            this._transform.localPosition = Vector3.zero;
            this._transform.localRotation = Quaternion.identity;
            this._transform.localScale = Vector3.one;
            this.isAnimated = false;
        }
    }
}
