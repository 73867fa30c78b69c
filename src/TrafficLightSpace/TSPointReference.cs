using System;

namespace TrafficLightSpace
{
    [Serializable]
    public class TSPointReference {
	    /// id of the road
	    public int lane;

	    /// id of the connector of the road
	    public int connector;

	    /// index of the point
	    public int point;

	    public TSLaneInfo lane2;
	    public TSLaneConnector connector2;
	    public int isConnector; // have a problem with bool
	    public TSPoints point2;

	    /// <summary>
	    /// Resolves the stored ids to objects. A connector of -1 means the point is taken from the
	    /// lane itself.
	    /// </summary>
	    public void Connect(TSMainManager manager){
		    this.lane2 = manager.lanes[lane];

		    if(this.connector == -1){
			    this.point2 = this.lane2.points[this.point];
		    }else{
			    this.connector2 = this.lane2.connectors[this.connector];
			    this.point2 = this.connector2.points[this.point];
		    }
	    }
    }
}
