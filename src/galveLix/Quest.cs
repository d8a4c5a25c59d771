/*
 * Tracks a quest's progress as a count toward an overall target, saves both numbers as a small XML
 * document and restores them, and builds a localized description that shows the progress.
 * Subclasses supply trigger and may override the activation, update and road-object hooks.
 */
namespace galveLix
{
	using UnityEngine;
	using System.Xml;
	using System.Xml.Linq;
	using System.IO;
	using System.Collections.Generic;

	using branoren;

	public abstract class Quest
	{
		private int _count;
		private int _overall;
		private string _name;

		protected int count
		{
			get { return _count; }
			// Keeps count within 0 to overall, so overall must be set first; with overall 5,
			// assigning 7 stores 5 and -2 stores 0.
			set { _count = Mathf.Clamp( value, 0, _overall ); }
		}

		protected int overall
		{
			get { return _overall; }
			set { _overall = value; }
		}

		public string name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Expects the shape ToXMLString writes; the fields are assigned directly, so the clamp in
		/// count does not apply here.
		/// </summary>
		public void restore( string xmlString )
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load( new StringReader( xmlString ) );

			XmlElement dataNode = document["quest"];

			_count = int.Parse( dataNode["count"].InnerText );
			_overall = int.Parse( dataNode["overall"].InnerText );
		}

		public bool isFinished()
		{
			return _overall <= _count;
		}

		public virtual string getDesciption()
		{
			// The locale key is "quest_" plus the type name with every "Quest" removed; its {0}
			// placeholder receives the progress in white, e.g. count 3 of 10 gives "3/10".
			string description = GetType().Name;
			description = description.Replace( "Quest", string.Empty );

			string text = LocaleManager.getString( "quest_" + description );
			text = string.Format( text, "<color=white>" + count + "/" + overall + "</color>" );

			return text;
		}

		public virtual GameObject getRoadObject( List<int> positionList )
		{
			return null;
		}

		public virtual void activate()
		{
		}

		public virtual void deactivate()
		{
		}

		public string ToXMLString()
		{
			XDocument document = new XDocument( new XElement( "quest",
			                                                   new XElement( "count", _count ),
			                                                   new XElement( "overall", _overall )
			                                      ) );

			return "" + document;
		}

		public virtual void update()
		{
		}

		public abstract void trigger( object pointer );
	}
}
