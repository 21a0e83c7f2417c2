// Desc: A custom PLLoadRequest's work, run by the loader with the request's number and position.
public delegate void CustomRequestExecuteFuntion2(int inData0, UnityEngine.Vector3 inData1);
