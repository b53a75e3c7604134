namespace com.quavalia.vroom
{
	/// <summary>
	/// 铺贴区域（名字即样板房中分组节点名与网格名前缀）
	/// </summary>
	public enum PavingAreaType
	{
		QQZ,
		DDZ,
		DBDX,
		DBDJ,
		DDX,
		DPH,
		LDD,
		QBJQ,
		QHP,
		QLMZ,
		QYX,
		TPH
	}

	/// <summary>
	/// 天空盒反射区域（小写名字即天空盒子节点名前缀，名字作为 code 保存）
	/// </summary>
	public enum SceneReflectionAreaType
	{
		BOX,
		WALL,
		FLOOR,
		BJQ,
		DX,
		GLASS,
		LMZ
	}

	/// <summary>
	/// 场景筛选类别
	/// </summary>
	public enum FilterStandard
	{
		Room,
		Style,
		Cached,
		Sort
	}

	/// <summary>
	/// 下载状态筛选
	/// </summary>
	public enum CacheType
	{
		All,
		Cached,
		Not_Download
	}

	/// <summary>
	/// 场景排序
	/// </summary>
	public enum SortType
	{
		None,
		Recent,
		Newest,
		Popularity
	}

	/// <summary>
	/// 场景搜索方式
	/// </summary>
	public enum SceneSearchType
	{
		SceneName
	}

	/// <summary>
	/// 铺贴调整方式（Empty 为默认值）
	/// </summary>
	public enum AdjustType
	{
		Empty = 0,
		Move,
		Rotate,
		Brick
	}

	/// <summary>
	/// 场景项缓存状态
	/// </summary>
	public enum CachedStatus
	{
		Uncached,
		Downloading,
		Cached,
		Update
	}

	/// <summary>
	/// 图片格式
	/// </summary>
	public enum ImageFormatType
	{
		JPG,
		PNG
	}

	/// <summary>
	/// 方案预览的分享目标
	/// </summary>
	public enum ShareType
	{
		ToAlbum,
		ToWeChatFriend,
		ToWeChatMoment,
		ToQQ
	}

	/// <summary>
	/// 分享平台
	/// </summary>
	public enum SharePlatformType
	{
		OfficialWebsite,
		QQFriend,
		WechatFriend,
		WechatMoment,
		LocalAlbum
	}

	/// <summary>
	/// 分享内容
	/// </summary>
	public enum ShareContentType
	{
		LocalImage,
		UrlImage,
		Url
	}

	/// <summary>
	/// 商品分类结构（小写名字发送给服务器）
	/// </summary>
	public enum StructureType
	{
		Flat,
		Tree
	}

	/// <summary>
	/// 弹窗类型（名字即弹窗预制体名）
	/// </summary>
	public enum PopupsType
	{
		ToastWithoutImage,
		AlertWithoutTitle,
		Alert,
		ConfirmWithoutTitle,
		Confirm,
		Loading
	}

	/// <summary>
	/// 全景图片（名字即缓存文件名）
	/// </summary>
	public enum PanoramaImageType
	{
		thumbnail,
		front,
		back,
		left,
		right,
		up,
		down
	}
}
