using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using uGameDB;

// A row of a Riak bucket. Its public DB fields are created here, before the subclass constructor runs,
// and stored as one JSON object of their plain values, e.g. {"Name":"player1","Score":120}.
// A load fills the existing field objects, so whatever holds them stays valid.
public abstract class DBEntry : IJsonValue {
	static readonly Type[] FieldTypes={typeof(DBString),typeof(DBInt),typeof(DBByte),typeof(DBUShort),typeof(DBStringList)};

	public DBEntry(){
		foreach(FieldInfo f in DBFields()){
			f.SetValue(this,Activator.CreateInstance(f.FieldType));
		}
	}

	public abstract string VGetKey();

	IEnumerable<FieldInfo> DBFields(){
		foreach(FieldInfo f in GetType().GetFields(BindingFlags.Public|BindingFlags.Instance)){
			if(Array.IndexOf(FieldTypes,f.FieldType)>=0)
				yield return f;
		}
	}

	public string ToJson(){
		JsonObject json=new JsonObject();
		foreach(FieldInfo f in DBFields()){
			FieldInfo data=f.FieldType.GetField("Data");
			json[f.Name]=JsonSerializer.SerializeToNode(data.GetValue(f.GetValue(this)),data.FieldType);
		}
		return json.ToJsonString();
	}

	public void FromJson(string text){
		JsonObject json=JsonNode.Parse(text).AsObject();
		foreach(FieldInfo f in DBFields()){
			JsonNode value;
			if(json.TryGetPropertyValue(f.Name,out value)&&value!=null){
				FieldInfo data=f.FieldType.GetField("Data");
				data.SetValue(f.GetValue(this),value.Deserialize(data.FieldType));
			}
		}
	}

	public void Print(){
		Debug.Log(GetType().Name+" "+ToJson());
	}
}
