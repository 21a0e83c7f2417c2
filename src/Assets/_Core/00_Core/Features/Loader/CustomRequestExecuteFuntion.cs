// Desc: A custom PLLoadRequest's work, run by the loader with the request's two numbers.
public delegate void CustomRequestExecuteFuntion(int inData0, int inData1);
