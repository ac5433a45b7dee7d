/*
 * Holds one bundle's download state: name, URL, KB sizes, byte offset, retries, request, callback.
 */
using UnityEngine;

public class SABResInfo
{
	public string fileName ;
	public string url ;
	public float iSizeKB ;
	public float lastSizeKB ;
	public long rangeSize;
	public int tryCount ;
	public WWW wwwRequest; 
    public EABLoadState eLoadState;
    public PAction<string> OnEnd;
}
