/*
 * Serializable data for one entry inside a shop item, such as a character or equipment piece with
 * its image, voice and name ids and a count. Clone copies every field into a new object. Strings
 * are immutable, so sharing them does not link the two copies.
 */
using UnityEngine;
using System;

[Serializable]
public class SHPItemDetail {

    public int idx;
    public string name;
    public int gno;
    public int no;
    public string img;
    public string content;
    public int kind;
    public int cid;
    public string img_cid;
    public string voice_cid;
    public string name_cid;
    public int num;

    public SHPItemDetail Clone()
    {
        SHPItemDetail detail = new SHPItemDetail();
        detail.idx       = this.idx;
        detail.name      = this.name;
        detail.gno       = this.gno;
        detail.no        = this.no;
        detail.img       = this.img;
        detail.content   = this.content;
        detail.kind      = this.kind;
        detail.cid       = this.cid;
        detail.img_cid   = this.img_cid;
        detail.voice_cid = this.voice_cid;
        detail.name_cid  = this.name_cid;
        detail.num = num;

        return detail;
    }
}
