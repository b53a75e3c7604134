/*
 * Pairs a product ID with its type ID in two public string fields set by the constructor.
 */
using UnityEngine;

namespace com.quavalia.vroom
{
    public class PanoramaProductInfo
    {
        public string product_id;

        public string type_id;

        public PanoramaProductInfo(string productId, string typeId)
        {
            product_id = productId;
            type_id = typeId;
        }
    }
}
