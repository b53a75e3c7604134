/*
 * Declares an empty serializable model with only a parameterless constructor.
 */
using System;


namespace com.quavalia.vroom
{
    [Serializable]
    public class ItemModel
    {



        #region 构造函数

        public ItemModel()
        {
            
        }
        #endregion
    }
}
