{
	"about": "Stand-in for the game server: its reply to OddService.pollOdds, served as a file:// URL.",
	"probabilities": [
		[28, 30, 30, 50, 60, 60, 65, 80, 15, 15, 16, 5],
		[28, 30, 30, 50, 60, 60, 65, 80, 15, 15, 16, 5],
		[28, 30, 30, 50, 60, 60, 65, 80, 15, 15, 16, 5],
		[28, 30, 30, 50, 60, 60, 65, 80, 15, 15, 16, 5],
		[28, 30, 30, 50, 60, 60, 65, 80, 15, 15, 16, 5]
	],
	"addedsymbols": [{}, {"item_01_4X3": 9}, {}, {}, {}],
	"sackprob": {"prob": 5, "interval": 5, "minwin": 4, "maxwin": 8},
	"odds_id": "SERVER_ODDS_7"
}
