/*
 * Groups a renderer, an optional linked SpriteRenderer and a parts index with a list of material
 * records. Each OriginMaterialInfo stores an index, a material name and a material, plus a
 * back-reference to its owning ModelMaterial, which GetConnectedModelMaterial returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelMaterial
{
    public class OriginMaterialInfo
    {
        public int idx;
        public string originMaterialName;
        public Material material;

        ModelMaterial _modelMaterial;
        public OriginMaterialInfo(int idx, string materialName, Material material, ModelMaterial modelMaterial)
        {
            this.idx = idx;
            this.originMaterialName = materialName;
            this.material = material;
            _modelMaterial = modelMaterial;
        }

        public ModelMaterial GetConnectedModelMaterial()
        {
            return _modelMaterial;
        }
    }

    public Renderer renderer;
    public SpriteRenderer connectedSpriteRenderer;
    public int connectedModelPartsIdx;
    public List<OriginMaterialInfo> materialInfos = new List<OriginMaterialInfo>();
}
