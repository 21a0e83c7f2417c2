// Desc: A custom PLLoadRequest's work, run by the loader with the request's two numbers and flag.
public delegate void CustomRequestExecuteFuntion3(int inData0, int inData1, bool inData2);
