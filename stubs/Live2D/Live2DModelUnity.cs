// Stand-in for the Live2D core (namespace live2d): the model object behind an LAppModel, its parts
// and their ids. The model file itself is not read here, so a model holds no parts; the opacity
// asked for each part is kept.
using System.Collections.Generic;

namespace live2d
{
	public class Live2DModelUnity
	{
		private readonly ModelImpl modelImpl = new ModelImpl();
		public readonly Dictionary<string, float> PartsOpacity = new Dictionary<string, float>();

		public ModelImpl getModelImpl()
		{
			return modelImpl;
		}

		public void setPartsOpacity(string partsId, float opacity)
		{
			PartsOpacity[partsId] = opacity;
		}
	}

	public class ModelImpl
	{
		private readonly List<PartsData> partsDataList = new List<PartsData>();

		public List<PartsData> getPartsDataList()
		{
			return partsDataList;
		}
	}

	public class PartsData
	{
		private readonly ID id;

		public PartsData(string partsId)
		{
			id = new ID(partsId);
		}

		public ID getPartsDataID()
		{
			return id;
		}
	}

	public class ID
	{
		private readonly string id;

		public ID(string id)
		{
			this.id = id;
		}

		public override string ToString()
		{
			return id;
		}
	}
}
